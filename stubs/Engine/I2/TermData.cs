// Stand-in for I2.Loc.TermData (I2 Localization, not available here).
namespace I2.Loc
{
    public class TermData
    {
        public string Term;
        public string[] Languages = new string[0];

        public string GetTranslation(int idx)
        {
            return idx >= 0 && idx < Languages.Length ? Languages[idx] : null;
        }
    }
}
