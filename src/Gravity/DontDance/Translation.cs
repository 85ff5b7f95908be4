/*
 * Rows of the language tables: a text with its numeric id and its key name. A language table
 * (Resources/Data/Language/<Language>.json) is a LanguageContainer; TranslationKey and
 * TranslationValue are the same rows split into a key table and a text table.
 */
namespace Gravity.DontDance
{
    public class Translation
    {
        public int ID;
        public string Key;
        public string Text;
    }

    public class TranslationKey
    {
        public int ID;
        public string Key;
    }

    public class TranslationValue
    {
        public int ID;
        public string Text;
    }
}
