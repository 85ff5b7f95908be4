/*
 * Groups data tables into container objects, one list per table. Character, tail and road items
 * all share the CharacterItemData type. Level data is split into chapters, levels and tasks. Shop
 * items alone are held in a dictionary keyed by string.
 */
using System.Collections.Generic;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
    public class CharacterItemContainer
    {
        public List<CharacterItemData> CharacterItems;
        public List<CharacterItemData> TailItems;
        public List<CharacterItemData> RoadItems;

        public List<CharacterGradeItemData> CharacterGradeItems;
        public List<RoadColorItemData> RoadColorItems;
    }
    public class LevelContainer
    {
        public List<LevelChapterData> LevelChapterList;
        public List<LevelData> LevelList;
        public List<LevelTaskData> LevelTaskList;
    }
    public class FragmentItemContainer
    {
        public List<FragmentItemData> FragmentItems;
    }
    public class ShopItemContainer
    {
        /// <summary>
        /// A dictionary rather than a list, so each shop item is reached by its string key, and a
        /// key can appear only once.
        /// </summary>
        public Dictionary<string, ShopItemData> ShopItems;
    }
    public class EndlessDataContainer
    {
        public List<EndlessLevelData> LevelDataItems;
    }
}
