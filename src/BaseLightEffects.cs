/*
 * A base light-effect component whose virtual animation and state hooks do nothing here, so
 * subclasses override only the ones they need.
 */
using UnityEngine;

public class BaseLightEffects : MonoBehaviour {

    public virtual void PlayIdleAnimations() { }

    public virtual void PlaySpinAnimation() { }

    public virtual void ForceStopAllAnimations() { }

    public virtual void ChangeState(STATE state) { }

    public virtual void Idle1() { }

    public enum STATE
    {
        IDLE = 0,
        ACTION = 1,
        REWARD = 2
    }
}
