using UnityEngine;

/// <summary>
/// Game Currency Theme.
/// 
/// At the time of creation (March 2017), we still want to support all the different currency types used 
/// in our apps, here is a list known to exist:
///   - credits type is used in /OtherGames/Republique/
///   - gold type is at least used in /OtherGames/NightlifeHD/ and /OtherGames/VegasSplash/
///   - cash type is at least used in /Games/Gold/Toadstool/
///   - chips type is at least used in /Games/Quest/SpellBook/
///   - goldChips - unsure
///                                                                                      .
/// First thing we are going to do is to create a Theme Class that contains all of the 
/// different assets such as textures/materials/prefabs etc... right now (March 2017) coin stacks use quite a 
/// particular theme (new shaders, new material etc), but it is quite likely that 
/// in the future we will want to apply a new currency theme (for example using 
/// old shader and replacing the textures). 
///
/// With this Theme class we can simply update the Theme without going into the code
/// everytime.
/// </summary>
[System.Serializable]
public class GameCurrencyTheme : ScriptableObject
{ 
  [SerializeField]
  [Tooltip("Plug the prefab you would like to see used by GeneralCoinStacks (coinFlat/creditFlat/etc)")]
  private UISprite currencyFlatPrefab;
  [SerializeField]
  private Material currencyParticleMaterial2D;
  [SerializeField]
  private Material currencyParticleMaterial3D;
  [SerializeField]
  private Material ticketParticleMaterial2D;
  [SerializeField]
  private Mesh currencyParticleMesh;
  [SerializeField]
  private Texture2D[] currencyTextures;

  public UIAtlas atlas;

  [Header("Currency:")]
  [SerializeField]
  private string NumberFormat = "#,##0.00";
  public StoreCurrencySprites mainCurrencyType = StoreCurrencySprites.Coins;
  [SerializeField]
  private string mainCurrencyPrettyName = string.Empty;
  [SerializeField]
  private Color currencyColor = Color.white;
  [SerializeField]
  private string atlasSpriteNameFormat = "sprite_store_credits_{0}_something";

  public string MainCurrencyPrettyName
  {
    get
    {
      if(string.IsNullOrEmpty(mainCurrencyPrettyName))
      {
        mainCurrencyPrettyName = mainCurrencyType.ToString();
      }

      return mainCurrencyPrettyName;
    }
  }

  /// <summary>
  /// To be used by NGUIGeneralCoinStacks.cs to know what particle effect to instantiate
  /// </summary>
  public UISprite GetCurrencyStackPrefab()
  {
    if (currencyFlatPrefab == null)
    {
      Debug.LogError("Did not find " + App.StoreConfig.CurrencyTheme.mainCurrencyType + " Prefab defined in GameCurrencyTheme", this);
    }

    return currencyFlatPrefab;
  }

  public Material GetParticleMaterial2D()
  {
    if (currencyParticleMaterial2D == null)
    {
      Debug.LogError("No currency 2D material found for " + App.StoreConfig.CurrencyTheme.mainCurrencyType + " - check the GameCurrencyTheme", this);
    }

    return currencyParticleMaterial2D;
  }

  public Material GetParticleMaterial3D()
  {
    if (currencyParticleMaterial3D == null)
    {
      Debug.LogError("No currency 3D material found for " + App.StoreConfig.CurrencyTheme.mainCurrencyType + " - check the GameCurrencyTheme", this);
    }

    return currencyParticleMaterial3D;
  }

  public Material GetTicketMaterial2D()
  {
    if(ticketParticleMaterial2D == null)
    {
      Debug.LogError("No currency 2D material found for ticketParticleMaterial2D");
    }
    return ticketParticleMaterial2D;
  }

  public Mesh GetParticleMesh()
  {
    if (currencyParticleMesh == null)
    {
      Debug.LogError("No currency mesh found for " + App.StoreConfig.CurrencyTheme.mainCurrencyType + " - check the GameCurrencyTheme", this);
    }

    return currencyParticleMesh;
  }

  public Color GetCurrencyColor()
  {
    return currencyColor;
  }

  public Texture2D GetCurrencyTexture(int scale)
  {
    if (currencyTextures.Length < 1)
    {
      Debug.LogError("No Currency Textures defined in " + this.name + " - check GameCurrencyTheme", this);
      return null;
    }

    int index = scale - 1;

    if (index >= currencyTextures.Length)
    {
      return currencyTextures[currencyTextures.Length - 1];
    }
    if (index < 0)
    {
      return currencyTextures[0];
    }

    return currencyTextures[index];
  }

  public string GetCurrencySpriteName(int scale)
  {
    return string.Format(atlasSpriteNameFormat, scale.ToString());
  }
  public string GetCurrencySpriteSuffix()
  {
    switch (App.StoreConfig.CurrencyTheme.mainCurrencyType)
    {
      case StoreCurrencySprites.Credits:
        return string.Empty;
      case StoreCurrencySprites.Coins:
        return "_gold";
      case StoreCurrencySprites.Chips:
        return "_chips";
      case StoreCurrencySprites.Cash:
        return "_cash";
      case StoreCurrencySprites.GoldChips:
        return "_goldChips";
    }
    return string.Empty;
  }

  public string GetNumberFormat()
  {
    return NumberFormat;
  }
}
