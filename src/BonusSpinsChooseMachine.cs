/*
 * On each enable, allows machines to be launched and fills the header with localized "choose a
 * machine" text formatted with the bonus spin count.
 */
using UnityEngine;

public class BonusSpinsChooseMachine : MonoSingleton<BonusSpinsChooseMachine> {

    public UILabel chooseAMachine;

    void OnEnable() {
        MachineStateManager.Instance.AllowMachineLaunching(true);
        OnLocalize();
    }

    void OnLocalize() {
        if (!SpecialsManager.IsActive(SpecialsManager.extra_bonus_spins)) {
            chooseAMachine.text = string.Format("[ffffff]" + Localization.Localize("choose_a_machine", string.Empty) + "[-]", Game.numberOfBonusSpins);
        }
        else {
            // While the extra-bonus-spins special is active, the count is wrapped in "[-]" and
            // "[ffffff]". This ends the white color before the number and reopens it after.
            chooseAMachine.text = string.Format("[ffffff]" + Localization.Localize("choose_a_machine", string.Empty) + "[-]", "[-]" + Game.numberOfBonusSpins + "[ffffff]");
        }
    }

}
