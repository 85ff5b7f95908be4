/*
 * Holds the list of KPIConfig entries in one object.
 */
using System.Collections.Generic;

namespace Gravity.DontDance
{
    public class KPIContainer
    {
        public List<KPIConfig> Configs;
    }
}
