// Stand-in for I2.Loc.LocalizationManager (I2 Localization, not available here): reads the terms
// file (format in LanguageSourceData.cs) on first use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static List<LanguageSourceData> sources;
        static string currentLanguage;

        public static List<LanguageSourceData> Sources
        {
            get
            {
                if (sources == null)
                {
                    sources = new List<LanguageSourceData>();
                    string path = Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.json");
                    if (File.Exists(path))
                        sources.Add(JsonSerializer.Deserialize<LanguageSourceData>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true }));
                }
                return sources;
            }
        }

        // Starts as the first language of the terms file.
        public static string CurrentLanguage
        {
            get
            {
                if (currentLanguage == null && Sources.Count > 0 && Sources[0].Languages.Count > 0)
                    currentLanguage = Sources[0].Languages[0];
                return currentLanguage;
            }
            set { currentLanguage = value; }
        }

        // The term's text in the current language, or null when no source has it.
        public static string GetTranslation(string Term)
        {
            foreach (var source in Sources)
            {
                var term = source.GetTermData(Term);
                if (term != null)
                    return term.GetTranslation(source.GetLanguageIndex(CurrentLanguage));
            }
            return null;
        }
    }
}
