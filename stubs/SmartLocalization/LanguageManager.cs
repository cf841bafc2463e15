// Stand-in for SmartLocalization's LanguageManager and SmartCultureInfo (SmartLocalization): real look-up of
// localized text from Resources/Localization/<code>.json (a flat JSON object key -> text) next to the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace SmartLocalization
{
    public class SmartCultureInfo
    {
        public string languageCode;
        public SmartCultureInfo(string languageCode) { this.languageCode = languageCode; }
    }

    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class LanguageManager
    {
        static LanguageManager instance;
        static LanguageManager() { EngineLoop.Resetting += () => instance = null; }
        public static LanguageManager Instance
        {
            get
            {
                // Unlike SmartLocalization, where the manager is a MonoBehaviour on a GameObject
                // it creates, the instance here is a plain object that loads English first and is
                // dropped when the engine loop resets.
                if (instance == null) { instance = new LanguageManager(); instance.Load("en"); }
                return instance;
            }
        }
        public static bool HasInstance { get { return instance != null; } }

        readonly Dictionary<string, string> texts = new Dictionary<string, string>();
        readonly Dictionary<string, Font> fonts = new Dictionary<string, Font>();
        public event ChangeLanguageEventHandler OnChangeLanguage;
        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        public void ChangeLanguage(string languageCode)
        {
            Load(languageCode);
            OnChangeLanguage?.Invoke(this);
        }

        void Load(string languageCode)
        {
            texts.Clear();
            CurrentlyLoadedCulture = new SmartCultureInfo(languageCode);
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", languageCode + ".json");
            if (!File.Exists(path)) return;
            var read = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
            if (read != null) foreach (var kv in read) texts[kv.Key] = kv.Value;
        }

        // Unknown keys answer with the key itself.
        public string GetTextValue(string key)
        {
            return key != null && texts.TryGetValue(key, out string value) ? value : key;
        }

        // Plain: no font assets; the same placeholder Font for the same key.
        public Font GetFont(string key)
        {
            if (!fonts.TryGetValue(key, out Font font)) fonts[key] = font = new Font { name = key };
            return font;
        }
    }
}
