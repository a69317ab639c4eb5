// Stand-in for NGUI's TypewriterEffect: reveals the text of the UILabel beside it a character at a time.
using UnityEngine;

public class TypewriterEffect : MonoBehaviour {
    public int charsPerSecond = 40;

    UILabel mLabel;
    string mText;
    int mOffset;
    float mNextChar;

    void Update() {
        if (mLabel == null) {
            mLabel = GetComponent<UILabel>();
            mText = mLabel.text;
        }
        if (mOffset < mText.Length) {
            if (mNextChar <= Time.time) {
                float delay = 1f / charsPerSecond;
                char c = mText[mOffset];
                if (c == '.' || c == '\n' || c == '!' || c == '?') delay *= 4f;
                mNextChar = Time.time + delay;
                mLabel.text = mText.Substring(0, ++mOffset);
            }
        } else {
            Destroy(this);
        }
    }
}
