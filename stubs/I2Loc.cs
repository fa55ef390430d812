// Stand-in for the I2 Localization plug-in (I2.Loc): looks terms up in the game's terms file.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static readonly object loadLock = new object();
        private static Dictionary<string, Dictionary<string, string>> terms;

        /// <summary>The language that terms are given in.</summary>
        public static string CurrentLanguage { get; set; } = "English";

        /// <summary>The term's text in the current language, or null where the terms file has none.</summary>
        internal static string Translate(string term)
        {
            Dictionary<string, string> texts;
            string text;
            if (term != null && CurrentLanguage != null
                && Terms().TryGetValue(term, out texts) && texts != null
                && texts.TryGetValue(CurrentLanguage, out text) && !string.IsNullOrEmpty(text))
            {
                return text;
            }
            return null;
        }

        /// <summary>
        /// The terms file, terms.json beside the program (term → language → text), read on first use.
        /// A missing file means no terms.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> Terms()
        {
            lock (loadLock)
            {
                if (terms == null)
                {
                    string path = Path.Combine(System.AppContext.BaseDirectory, "terms.json");
                    terms = File.Exists(path)
                        ? JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path))
                        : null;
                    if (terms == null) terms = new Dictionary<string, Dictionary<string, string>>();
                }
                return terms;
            }
        }
    }

    public static class ScriptLocalization
    {
        /// <summary>The term's text in LocalizationManager.CurrentLanguage, or the term itself where there is none.</summary>
        public static string Get(string term)
        {
            return LocalizationManager.Translate(term) ?? term;
        }
    }
}
