public static class LimitedTimePerksDisplay {
    public static string getIconName(SaleType type) {
        return "lto_icon_" + type.ToString().ToLower();
    }

    // The localized title; a two-line title has its lines split by '\n'.
    public static string getTitle(SaleType type) {
        return Localization.Localize("lto_title_" + type.ToString().ToLower());
    }

    // Shows the title on the single label, or its two lines with the longer one big.
    public static void UpdateTitleAndIcon(SaleType type, UISprite icon, UILabel topSmall, UILabel bottomSmall, UILabel topBig, UILabel bottomBig, UILabel single) {
        icon.spriteName = getIconName(type);
        icon.MakePixelPerfect();
        string[] lines = getTitle(type).Split('\n');
        bool twoLines = lines.Length > 1;
        bool topIsBig = twoLines && lines[0].Length >= lines[1].Length;
        Set(single, twoLines ? null : lines[0]);
        Set(topBig, topIsBig ? lines[0] : null);
        Set(bottomSmall, topIsBig ? lines[1] : null);
        Set(topSmall, twoLines && !topIsBig ? lines[0] : null);
        Set(bottomBig, twoLines && !topIsBig ? lines[1] : null);
    }

    static void Set(UILabel label, string text) {
        if (label == null) {
            return;
        }
        NGUITools.SetActive(label.gameObject, text != null);
        if (text != null) {
            label.text = text;
        }
    }
}
