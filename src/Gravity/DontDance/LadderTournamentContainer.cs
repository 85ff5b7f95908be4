/*
 * Holds the ladder tournament's group, reward and mission lists together in one object.
 */
using System.Collections.Generic;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
    public class LadderTournamentContainer
    {
        public List<LadderGroupData> Groups;
        public List<LadderRewardData> Rewards;
        public List<LadderMissionData> Missions;
    }
}
