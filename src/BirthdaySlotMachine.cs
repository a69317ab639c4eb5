public class BirthdaySlotMachine : SlotMachine {

    /// <summary>
    /// Index of the feature set the player chose for the party bonus; -1 until one is chosen.
    /// </summary>
    public int featureSet = -1;

    public void SelectFeatureSet(int index) {
        featureSet = index;
    }
}
