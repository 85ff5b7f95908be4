/*
 * Holds the daily mission list and the achievement mission list together in one object.
 */
using System.Collections.Generic;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
    public class MissionContainer
    {
        public List<DailyMissionData> DailyMissions;
        public List<AchievementMissionData> AchievementMissions;
    }
}
