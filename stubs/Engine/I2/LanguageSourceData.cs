// Stand-in for I2.Loc.LanguageSourceData (I2 Localization, not available here). The project's terms
// file Resources/I2Languages.json (beside the assemblies) holds one source:
//   {"Languages":["English"],"Terms":[{"Term":"X","Languages":["text"]}]}
// Languages names the columns; each term's Languages has its text in that order.
using System.Collections.Generic;

namespace I2.Loc
{
    public class LanguageSourceData
    {
        public List<string> Languages = new List<string>();
        public List<TermData> Terms = new List<TermData>();

        public TermData GetTermData(string term)
        {
            return Terms.Find(t => t.Term == term);
        }

        public int GetLanguageIndex(string language)
        {
            return Languages.IndexOf(language);
        }
    }
}
