// Stand-in for NGUI's Localization: key/value tables per language; the host fills languages and picks currentLanguage.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour {
    public class Language {
        public string name;
        public Dictionary<string, string> entries = new Dictionary<string, string>();
    }

    static Localization mInstance;

    public string startingLanguage = "en";
    public Language[] languages = new Language[0];

    string mLanguage;
    Dictionary<string, string> mDictionary = new Dictionary<string, string>();

    // The one in the scene, created when there is none.
    public static Localization instance {
        get {
            if (mInstance == null) {
                mInstance = FindObjectOfType<Localization>();
                if (mInstance == null) {
                    GameObject go = new GameObject("_Localization");
                    DontDestroyOnLoad(go);
                    mInstance = go.AddComponent<Localization>();
                }
            }
            return mInstance;
        }
    }

    // Choosing a language loads its table (empty when it is not among languages), remembers
    // the choice in PlayerPrefs and re-localizes the live UILocalize components.
    public string currentLanguage {
        get {
            Load();
            return mLanguage;
        }
        set {
            mLanguage = value;
            mDictionary = new Dictionary<string, string>();
            foreach (Language language in languages) {
                if (language.name == value) mDictionary = language.entries;
            }
            PlayerPrefs.SetString("Language", value);
            foreach (UILocalize loc in UILocalize.live.ToArray()) loc.Localize();
        }
    }

    void Load() {
        if (string.IsNullOrEmpty(mLanguage)) currentLanguage = PlayerPrefs.GetString("Language", startingLanguage);
    }

    // The value for key in the current language; else defaultValue when given; else the key.
    public string Get(string key, string defaultValue) {
        Load();
        if (key != null && mDictionary.TryGetValue(key, out string value)) return value;
        return string.IsNullOrEmpty(defaultValue) ? key : defaultValue;
    }

    public static string Localize(string key, string defaultValue = null) {
        return instance.Get(key, defaultValue);
    }
}
