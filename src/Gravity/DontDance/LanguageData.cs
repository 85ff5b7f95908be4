/*
 * Holds translation tables. LanguageContainer keeps one Translation list per text area, from menus
 * to the store, while two further containers hold plain lists of translation keys and of
 * translation values.
 */
using System.Collections.Generic;

namespace Gravity.DontDance
{
    public class LanguageContainer
    {
        public List<Translation> Menu;
        public List<Translation> Game;
        public List<Translation> Tutorial;
        public List<Translation> Hint;
        public List<Translation> Enum;
        public List<Translation> Data;
        public List<Translation> Store;
    }
    public class TranslationKeyContainer
    {
        public List<TranslationKey> Keys;
    }
    public class TranslationValueContainer
    {
        public List<TranslationValue> Values;
    }
}
