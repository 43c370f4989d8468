// Stand-in for the I2 Localization library's LocalizationManager: it reads the game's term file
// (Resources/I2Languages.json: language, then term, then text) and returns the current
// language's text of a term, or null for a term the file lacks.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static Dictionary<string, Dictionary<string, string>> languages;

        public static string CurrentLanguage = "English";

        internal static void Reset() { languages = null; }

        public static string GetTranslation(string term)
        {
            if (languages == null)
                languages = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(Resources.Load<TextAsset>("I2Languages").text);
            string text;
            return languages[CurrentLanguage].TryGetValue(term, out text) ? text : null;
        }
    }
}
