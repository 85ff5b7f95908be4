/*
 * Holds the list of daily reward entries in one object.
 */
using System.Collections.Generic;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
    public class DailyRewardContainer
    {
        public List<DailyRewardData> DailyRewards;
    }
}
