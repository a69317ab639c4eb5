// Stand-in for NGUI's UIPopupList: a list of items with one selection, shown on a label.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour {
    public delegate void OnItemPressed(string item);

    public List<string> items = new List<string>();
    public UILabel textLabel;
    public Color backgroundColor = Color.white;
    public Color highlightColor = Color.white;
    public OnItemPressed onItemPressed;

    string mSelectedItem;

    // Setting an item shows it.
    public string selection {
        get { return mSelectedItem; }
        set {
            mSelectedItem = value;
            SetLabelText(value);
        }
    }

    // Host API: the player presses an item of the open list; it is selected, then onItemPressed is told.
    public void Press(string item) {
        selection = item;
        if (onItemPressed != null) onItemPressed(item);
    }

    // Marks the item selected without telling anyone; the label is left to the caller.
    public void SelectWithoutNotifying(string item) {
        mSelectedItem = item;
    }

    public void SetLabelText(string text) {
        if (textLabel != null) textLabel.text = text;
    }

    public int GetSelectedIndex() {
        return items.IndexOf(mSelectedItem);
    }

    public string GetItemsAsString() {
        return string.Join(", ", items);
    }
}
