/*
 * On enable, finds the first entry in GameNames that equals the current game and uses the same
 * index in keys, defaultText and keyParams. It then sets the sibling UILocalize's key and
 * parameters and localizes. An empty key for the matching game stops the search without changing
 * anything.
 */
using UnityEngine;
using Com.QuavaNia.Localizer;
using System.Linq;

public class UILocalizeBasedOnGame : MonoBehaviour
{
  public GlobalGameNames.GameNames[] GameNames;

  public string[] keys;

  public string[] defaultText;

  public string[] keyParams;

  private void OnEnable()
  {
    for (int i = 0; i < GameNames.Length; i++)
    {
      if (GameNames[i] == SlotsApp.getGame())
      {
        if (string.IsNullOrEmpty(keys[i]))
        {
          break;
        }

        UILocalize LocalizationTextBox = GetComponent<UILocalize>();
        // An empty keyParams array gives null parameters, and "a|b" splits into {"a","b"}, so
        // keyParams needs an entry at index i whenever it is non-empty.
        string[] keyParamArray = keyParams == null || keyParams.Length == 0 ? null : keyParams[i].Contains("|") ? keyParams[i].Split('|') : new string[]{keyParams[i]};

        if (!string.IsNullOrEmpty(defaultText[i]))
        {
          //update the string in the widget before we store it in the UILocalize
          updateDefaultString(LocalizationTextBox, defaultText[i], keyParamArray);
        }

        LocalizationTextBox.key = keys[i];
        LocalizationTextBox.keyParams = keyParamArray;
        LocalizationTextBox.Localize();
        break;
      }
    }
  }

  /// <summary>
  /// Fills {0}-style placeholders in the fallback text with the parameters, then hands the text to
  /// UILocalize.updateLabel for the widget as a label or a sprite.
  /// </summary>
  private void updateDefaultString(UILocalize instance, string defaultString, string[] stringParams)
  {
    UIWidget uiWidget = GetComponent<UIWidget>();
    UILabel uiLabel = uiWidget as UILabel;
    UISprite uiSprite = uiWidget as UISprite;

    if (stringParams != null)
    {
      defaultString = string.Format(defaultString, stringParams);
    }

    instance.updateLabel(ref uiLabel, ref uiSprite, defaultString);
  }
}
