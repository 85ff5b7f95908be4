/*
 * Holds the list of ClueData entries in one object.
 */
using System.Collections.Generic;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
    public class LevelDataContainer
    {
        public List<ClueData> Clues;
    }
}
