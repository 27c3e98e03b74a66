// Replacement of the outside localization package (not the original): reads the game's language
// files, Resources/Localization/<code>.txt beside the program, one key=text a line.
using System;
using System.Collections.Generic;
using System.IO;

namespace SmartLocalization
{
    public class LanguageManager
    {
        static LanguageManager instance;
        public static LanguageManager Instance => instance ??= new LanguageManager();
        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public void ChangeLanguage(string code)
        {
            texts.Clear();
            foreach (var line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", code + ".txt")))
            {
                int i = line.IndexOf('=');
                if (i > 0) texts[line.Substring(0, i)] = line.Substring(i + 1);
            }
        }

        public string GetTextValue(string key) => texts.TryGetValue(key, out var text) ? text : null;
    }
}
