/*
 * Holds the player level list and the player mission list together in one object.
 */
using System.Collections.Generic;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
    public class PlayerLevelDataContainer
    {
        public List<PlayerLevelData> PlayerLevels;
        public List<PlayerMissionData> PlayerMissions;
    }
}
