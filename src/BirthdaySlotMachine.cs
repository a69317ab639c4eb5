public class BirthdaySlotMachine : SlotMachine {
    // The feature set the player chose for the party bonus; -1 until one is chosen.
    public int featureSet = -1;

    public void SelectFeatureSet(int index) {
        featureSet = index;
    }
}
