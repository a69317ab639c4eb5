using System.Collections.Generic;

public class SlotMachine {

    public enum MachineType {
        ReelsOne,
        ThunderBuffalo
    }

    public enum SpinType {
        NORMAL,
        FREESPIN,
        RESPIN
    }

    public MachineType type = MachineType.ReelsOne;

    // Credits one spin costs per unit of bet: Economy's bets 1 to 100 cost 100 to 10,000 credits.
    public decimal betBaseMult = 100;

    // Price of one spin at the engine's selected bet; SlotsEngine keeps it current.
    public decimal currentPlayPrice;

    // Spins awarded and still to be played, in order.
    public List<SpinType> tokens = new List<SpinType>();

    public decimal PlayPriceForBetLevel(decimal betLevel) {
        return betLevel * betBaseMult;
    }

    public SpinType NextToken() {
        return tokens.Count > 0 ? tokens[0] : SpinType.NORMAL;
    }
}
