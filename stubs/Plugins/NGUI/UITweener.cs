// Stand-in for NGUI's UITweener: the base of tweens that run over frames from Update, forward or back.
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
    public float delay;
    public float duration = 1f;
    public GameObject eventReceiver;
    public string callWhenFinished;

    bool mStarted;
    float mStartTime;
    float mAmountPerDelta = 1f;
    float mFactor;

    float amountPerDelta {
        get {
            float amount = duration > 0f ? 1f / duration : 1000f;
            return mAmountPerDelta < 0f ? -amount : amount;
        }
    }

    void Start() {
        Update();
    }

    void Update() {
        if (!mStarted) {
            mStarted = true;
            mStartTime = Time.time + delay;
        }
        if (Time.time < mStartTime) return;

        mFactor += amountPerDelta * Time.deltaTime;
        if (mFactor > 1f || mFactor < 0f) {
            mFactor = Mathf.Clamp01(mFactor);
            OnUpdate(mFactor, true);
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished)) {
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
            }
            // Stops unless the receiver started it again.
            if (mFactor == 1f && mAmountPerDelta > 0f || mFactor == 0f && mAmountPerDelta < 0f) enabled = false;
        } else {
            OnUpdate(mFactor, false);
        }
    }

    void OnDisable() {
        mStarted = false;
    }

    public void Play(bool forward) {
        mAmountPerDelta = forward ? 1f : -1f;
        enabled = true;
    }

    // Back to the start of the current direction (the delay applies again).
    public void Reset() {
        mStarted = false;
        mFactor = mAmountPerDelta < 0f ? 1f : 0f;
        OnUpdate(mFactor, false);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);
}
