/*
 * Holds one game's UI theme as an asset: button, window, trough, VIP and XP colors, text styles,
 * sprite names and border offsets. A static cache holds the active theme. The
 * currentGameColorTheme property fills it on first use through LoadGameColorTheme, using
 * App.Config.gamePathName. FlushStatics empties it, so the next access loads again. GetColor,
 * GetTextEffectColor and GetTextColorSetting map a GameColorThemeSettings value onto these fields.
 * A value a method does not map logs a message and falls back to white or to titleText.
 */
using UnityEngine;

/// <summary>
/// Game Color Theme.
/// We use this GameColorTheme.cs to provide new themes for upcoming new games.
/// Instead of delivering a new 9-slice system for every feature overlay, we can
/// simply do the following:
/// 1. Create GameColorTheme asset.
/// 2. Provide GameColor (s) in the inspector.
///     Note: We no longer use the old 'SpriteOriented' prefabs or use all the seperate 
///           FillOverlay/BevelOverlay components.
///     Example:
///     Use the same button style as previous game but with a red gradient - simple set the gradeints in the Game Color Theme.
///
///     Re Making window styles:
///         1. Adjust desired colors in game's asset here:
///            .../Resources/game/<<name>>/GameColorTheme_<name>.asset
///         
///         2. Set Vertex Colors in sliced_window_fill_bg
///            .../Resources/atlas/<<name>>/sliced_window_fill_bg.asset
///            
///         3. Ensure <name>/overlays/button_white_bevel.prefab (overlay_button_white_bevel)
///            uses unity_object(NguiSlicedColoredSprite) and the component has the correct sprite name: 
///            "button_white03_overlay (as of dev 2.10.3)
/// </summary>
[System.Serializable]
public class GameColorTheme : ScriptableObject
{
  /// <summary>
  /// Shared by currentGameColorTheme, LoadGameColorTheme and FlushStatics. LoadGameColorTheme
  /// overwrites it on every call, even when the load returns null.
  /// </summary>
  [System.NonSerialized] 
  private static GameColorTheme _currentGameColorTheme;

  /// <summary>
  /// Keys for the three lookup methods, and each method maps its own subset. None, SpecialOverlay
  /// and SpinButton appear in none of the switches, so GetColor logs a warning for them and returns
  /// white.
  /// </summary>
  public enum GameColorThemeSettings
  {
    None,
    ButtonDefault,
    ButtonImportant,
    Trough,
    Window,
    WindowBackground,
    VIP,
    VIPBackground,
    VIPWindow,
    VIPLight,
    ButtonBevelOverlay,
    WindowBevelOverlay,
    SpecialOverlay,
    PlayerExprienceBar,
    SpinButton,
    ButtonSecondary,
    TitleText,
    DescriptionText,
    Subtext,
    WindowGradientTop,
    WindowGradientBottom,
  }

  /// <summary>
  /// One label style: fill color, effect type, effect color, effect offset and maxFontScale. The
  /// effect color defaults to dark grey at 0.25 alpha.
  /// </summary>
  [System.Serializable]
  public class TextColorSetting
  {
    public Color color = Color.white;
    public UILabel.Effect effect;
    public Color effectColor = new Color(0.25f,0.25f,0.25f,0.25f);
    public Vector2 effectDistance = new Vector2(1,1);
    public int maxFontScale = 0;
  }

  /// <summary>
  /// Per-edge pixel offsets plus a position offset. The constructor sets all five fields together.
  /// </summary>
  [System.Serializable]
  public class BorderSettings
  {
    [Tooltip("Number of pixels to offset from left")]
    public int left = 2;
    
    [Tooltip("Number of pixels to offset from right")]
    public int right = 2;

    [Tooltip("Number of pixels to offset from top")]
    public int top = 2;

    [Tooltip("Number of pixels to offset from bottom")]
    public int bottom = 2;

    public Vector3 positionOffset = new Vector3(0, 0, 0);

    public BorderSettings(int borderLeft, int borderRight, int borderTop, int borderBottom, Vector3 borderPositionOffset)
    {
      this.left = borderLeft;
      this.right = borderRight;
      this.top = borderTop;
      this.bottom = borderBottom;
      this.positionOffset = borderPositionOffset;
    }
  }

  [Header("Buttons")]
  public TextColorSetting buttonDefaultText;
  public TextColorSetting buttonSecondaryText;
  public TextColorSetting buttonImportantText;
  public Color buttonDefault = new Color(0.04f, 1f, 0.58f);
  public Color buttonSecondary = new Color(0f, 1f, 1f);
  public Color buttonImportant = new Color(0f, 1f, 1f);
  public bool useButtonBevelOverlay = true;
  /// <summary>
  /// Private and without SerializeField, so Unity does not serialize it and it stays opaque white.
  /// It is reachable only through GetColor(ButtonBevelOverlay).
  /// </summary>
  private Color buttonBevelOverlay = new Color(1,1,1,1);
  public string buttonSpriteName = "sliced_btn_fill_bg";
  public string buttonBevelOverlaySprite = "sliced_btn_overlay";
 
  //4-slice trough 
  public Color trough = Color.white;
  public string troughSpriteName = "box_trough";

  [Header("Window")]
  public TextColorSetting titleText;
  public TextColorSetting descriptionText;
  public TextColorSetting subtext;

  public Color windowTop = new Color(0.05f, 0.23f, 0.29f);
  public Color windowBottom = new Color(0.2f, 0.43f, 0.49f);

  public string windowSpriteName = "sliced_window_fill_bg";

  public bool useBevelOverlayOnWindow = true;

  /// <summary>
  /// Hidden from the inspector but still serialized. GetColor returns it for Window, while the
  /// gradient pair is reached through WindowGradientTop and WindowGradientBottom.
  /// </summary>
  [HideInInspector]
  public Color windowSolid = new Color(0, 0.13f, 0.16f);
  [HideInInspector]
  public Color windowBackground = new Color(0, 0, 0, 0.5f);

  /// <summary>
  /// Like buttonBevelOverlay, not serialized and fixed at opaque white. GetColor returns it for
  /// WindowBevelOverlay.
  /// </summary>
  private Color windowBevelOverlay = new Color(1, 1, 1, 1);
  public string windowBevelOverlaySprite = "button_white03_overlay";

  public BorderSettings windowOverlayBorder;
  public BorderSettings buttonFillAdjust;
  public BorderSettings buttonOverlayBorder;

  [Header("VIP")]
  public Color VIP = new Color(0.46f, 0.149f, 0.717f, 1f);
  public Color VIPBackground = new Color(0.46f, 0.149f, 0.717f, 1f);
  public Color VIPWindow = new Color(0.46f, 0.149f, 0.717f, 1f);
  public Color VIPLight = new Color(0.46f, 0.149f, 0.717f, 1f);

  [Header("Scratch card:")]
  public Texture ScratchCardTexture;
  public Texture ScratchLayerTexture;

  [Header("Misc")]
  public Color playerXPFill = new Color(0, 1, 0.56f);

  [Header("Atlases")]
  public UIAtlas gameLogos;
  public UIAtlas avatarsAtlas;

  /// <summary>
  /// The inspector popup offers "Default" or "_gold". GetSpriteSuffix turns "Default" into an empty
  /// suffix.
  /// </summary>
  [SerializeField,Popup("Default","_gold")]
  private string spriteSuffix = "Default"; 

  /// <summary>
  /// Loads the theme lazily. If no asset is found the cache stays null, so every later access tries
  /// the load again and may return null.
  /// </summary>
  public static GameColorTheme currentGameColorTheme
  {
    get
    {
      if (_currentGameColorTheme == null)
      {
        _currentGameColorTheme = LoadGameColorTheme(App.Config.gamePathName);
      }
      return _currentGameColorTheme;
    }
  }

  /// <summary>
  /// For example, "_gold" returns "_gold" and "Default" returns "", so callers can append the
  /// result to a sprite name directly.
  /// </summary>
  public string GetSpriteSuffix()
  {
    if (spriteSuffix == "Default")
    {
      return string.Empty;
    }
    return spriteSuffix;
  }

  /// <summary>
  /// Returns the theme's fill color for a setting. TitleText, DescriptionText, Subtext, SpinButton,
  /// SpecialOverlay and None have no case here and reach the fallback below.
  /// </summary>
  public Color GetColor(GameColorThemeSettings colorSetting)
  {
    switch (colorSetting)
    {
      case GameColorThemeSettings.ButtonDefault:
        return this.buttonDefault;
      case GameColorThemeSettings.ButtonSecondary:
        return this.buttonSecondary;
      case GameColorThemeSettings.ButtonImportant:
        return this.buttonImportant;
      case GameColorThemeSettings.Trough:
        return this.trough;
      case GameColorThemeSettings.Window:
        return this.windowSolid;
      case GameColorThemeSettings.WindowGradientTop:
        return this.windowTop;
      case GameColorThemeSettings.WindowGradientBottom:
        return this.windowBottom;
      case GameColorThemeSettings.WindowBackground:
        return this.windowBackground;
      case GameColorThemeSettings.VIP:
        return this.VIP;
      case GameColorThemeSettings.VIPBackground:
        return this.VIPBackground;
      case GameColorThemeSettings.VIPWindow:
        return this.VIPWindow;
      case GameColorThemeSettings.VIPLight:
        return this.VIPLight;
      case GameColorThemeSettings.ButtonBevelOverlay:
        return this.buttonBevelOverlay;
      case GameColorThemeSettings.WindowBevelOverlay:
        return this.windowBevelOverlay;
      case GameColorThemeSettings.PlayerExprienceBar:
        return this.playerXPFill;
    }
    // Fallback for unmapped settings: a warning is logged and white is returned, so the caller
    // still receives a usable color.
    Debug.LogWarning("Color not implemented? GameColorThemeSettings." + colorSetting.ToString());
    return Color.white;
  }

  /// <summary>
  /// getEffectColor selects the style's effectColor instead of its color. Trough reads
  /// descriptionText, and Window, WindowBackground, VIP and VIPBackground all read titleText. For
  /// example, (VIP, true) returns titleText.effectColor.
  /// </summary>
  public Color GetTextEffectColor(GameColorThemeSettings colorSetting, bool getEffectColor = false)
  {
    switch (colorSetting)
    {
      case GameColorThemeSettings.ButtonDefault:
        return getEffectColor ? buttonDefaultText.effectColor : buttonDefaultText.color;
      case GameColorThemeSettings.ButtonSecondary:
        return getEffectColor ? buttonSecondaryText.effectColor : buttonSecondaryText.color;
      case GameColorThemeSettings.ButtonImportant:
        return getEffectColor ? buttonImportantText.effectColor : buttonImportantText.color;
      case GameColorThemeSettings.Trough:
        return getEffectColor ? descriptionText.effectColor : descriptionText.color;
      case GameColorThemeSettings.Window:
        return getEffectColor ? titleText.effectColor : titleText.color;
      case GameColorThemeSettings.WindowBackground:
        return getEffectColor ? titleText.effectColor : titleText.color;
      case GameColorThemeSettings.VIP:
        return getEffectColor ? titleText.effectColor : titleText.color;
      case GameColorThemeSettings.VIPBackground:
        return getEffectColor ? titleText.effectColor : titleText.color;
      case GameColorThemeSettings.TitleText:
        return getEffectColor ? titleText.effectColor : titleText.color;
      case GameColorThemeSettings.DescriptionText:
        return getEffectColor ? descriptionText.effectColor : descriptionText.color;
      case GameColorThemeSettings.Subtext:
        return getEffectColor ? subtext.effectColor : subtext.color;
    }
    Debug.LogWarning("Text Effect Color not implemented? GameColorThemeSettings." + colorSetting.ToString());
    return Color.white;
  }

  /// <summary>
  /// Returns the whole style object, not a copy, so changes made by the caller reach this asset.
  /// The mapping is not the same as in GetTextEffectColor: WindowBackground gives subtext, and VIP
  /// and VIPBackground give descriptionText. Unmapped values log through Debug.Log and return
  /// titleText.
  /// </summary>
  public TextColorSetting GetTextColorSetting(GameColorThemeSettings colorSetting)
  {
    switch (colorSetting)
    {
      case GameColorThemeSettings.ButtonDefault:
        return buttonDefaultText;
      case GameColorThemeSettings.ButtonSecondary:
        return buttonSecondaryText;
      case GameColorThemeSettings.ButtonImportant:
        return buttonImportantText;
      case GameColorThemeSettings.Trough:
        return descriptionText;
      case GameColorThemeSettings.Window:
        return titleText;
      case GameColorThemeSettings.WindowBackground:
        return subtext;
      case GameColorThemeSettings.VIP:
        return descriptionText;
      case GameColorThemeSettings.VIPBackground:
        return descriptionText;
      case GameColorThemeSettings.TitleText:
        return titleText;
      case GameColorThemeSettings.DescriptionText:
        return descriptionText;
      case GameColorThemeSettings.Subtext:
        return subtext;
    }
    Debug.Log("Warning: Text setting not implemented for GameColorThemeSettings." + colorSetting.ToString());
    return titleText;
  }

  /// <summary>
  /// The name "Umbrella" is replaced by App.Config.gamePathName. For example, "Foo" loads the
  /// resource "ColorTheme_Foo" with the ".asset" extension through SlotsResources.Load. The result
  /// replaces the cached theme even when it is null, and a miss logs the expected path.
  /// </summary>
  public static GameColorTheme LoadGameColorTheme(string gameName)
  {
    if (gameName == "Umbrella")
    {
      gameName = App.Config.gamePathName;
    }
    _currentGameColorTheme = SlotsResources.Load<GameColorTheme>("ColorTheme_" + gameName, ".asset", true);

    if (_currentGameColorTheme == null)
    {
      Debug.LogWarning("Color theme not found: game/" + gameName + "/ColorTheme_" + gameName);
    }
    return _currentGameColorTheme;
  }

  /// <summary>
  /// Clears the cached theme so that the next currentGameColorTheme access loads it again, for
  /// example after the active game changes.
  /// </summary>
  public static void FlushStatics()
  {
    _currentGameColorTheme = null;
  }
}
