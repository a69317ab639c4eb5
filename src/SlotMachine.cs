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

    /// <summary>
    /// Credits one spin costs per unit of bet: Economy's bets 1 to 100 cost 100 to 10,000 credits.
    /// </summary>
    public decimal betBaseMult = 100;

    /// <summary>
    /// Price of one spin at the engine's selected bet; SlotsEngine keeps it current.
    /// </summary>
    public decimal currentPlayPrice;

    /// <summary>
    /// Spins awarded and still to be played, in order.
    /// </summary>
    public List<SpinType> tokens = new List<SpinType>();

    public decimal PlayPriceForBetLevel(decimal betLevel) {
        return betLevel * betBaseMult;
    }

    public SpinType NextToken() {
        return tokens.Count > 0 ? tokens[0] : SpinType.NORMAL;
    }
}
