/*
 * Configures gacha draws and performs weighted picks. GachaboxConfig holds prices, the multi-draw
 * count, a guaranteed-draw counter, a free-draw interval and a fixed reward. GachaboxContainer
 * holds the configs and the entry list for each tier. Gachabox and AdsGachabox both add up entry
 * weights when built, and map a caller-supplied number below TotalWeight to one entry. Gachabox
 * stores each entry's running total on the entry itself, while AdsGachabox recomputes the sum on
 * every draw.
 */
using System;
using System.Collections.Generic;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
    /// <summary>
    /// 扭蛋机配置
    /// </summary>
    public class GachaboxConfig
    {
        [DisplayName("抽奖类型")] public GachaboxType Type;
        [DisplayName("单次花费")] public Payment OncePrice;
        [DisplayName("多次花费")] public Payment MultiplePrice;
        [DisplayName("连抽计数")] public int MultipleCount;
        [DisplayName("必中抽奖累计次数")] public int SpecialCount;
        [DisplayName("免费抽奖间隔")] public TimeSpan FreeInterval;
        [DisplayName("固定产出")] public Reward FixedReward;
    }

    /// <summary>
    /// 扭蛋机配置项
    /// </summary>
    public class GachaboxEntry
    {
        [DisplayName("抽奖权重")] public int Weight;
        public ItemType ItemType;
        public string ItemID;
        public int Amount;
        /// <summary>
        /// Running sum of weights through this entry, written by the Gachabox constructor; weights
        /// 5, 3 and 2 give 5, 8 and 10. A second Gachabox built over the same entries overwrites
        /// these values.
        /// </summary>
        internal int TotalWeight;
    }

    public class AdGachaboxEntry
    {
        [DisplayName("抽奖权重")] public int Weight;
        public ItemType ItemType;
        public string ItemID;
        public int Amount;
        public int GachaboxItemIndex;
        public bool IsNeedShowAd;
    }

    public class AdsGachabox
    {
        private List<AdGachaboxEntry> entryList;
        private int totalWeight;
        public List<AdGachaboxEntry> EntryList
        {
            get { return entryList; }
        }
        public int TotalWeight
        {
            get { return totalWeight; }
        }
        /// <summary>
        /// Keeps the given list itself rather than a copy and sums its weights once, so entries
        /// added or reweighted later are not counted in TotalWeight.
        /// </summary>
        public AdsGachabox(List<AdGachaboxEntry> list)
        {
            entryList = list;
            totalWeight = 0;
            foreach(var entry in entryList)
            {
                totalWeight += entry.Weight;
            }
        }
        /// <summary>
        /// Adds weights entry by entry and returns the first entry whose running sum exceeds
        /// randomWeight. With weights 5, 3 and 2, values 0 to 4 pick the first entry, 5 to 7 the
        /// second and 8 or 9 the third. A value of 10 or more, or an empty list, returns null, and
        /// any negative value returns the first entry. A zero-weight entry is never chosen for a
        /// non-negative value.
        /// </summary>
        public AdGachaboxEntry DrawNormalItem(int randomWeight)
        {
            int sum = 0;
            foreach(var entry in entryList)
            {
                sum += entry.Weight;
                if(randomWeight < sum)
                {
                    return entry;
                }
            }
            return null;
        }
    }
    
    public class Gachabox
    {
        private List<GachaboxEntry> entryList;
        private int totalWeight;
        private GachaboxConfig config;
        public List<GachaboxEntry> EntryList
        {
            get { return entryList; }
        }
        public GachaboxConfig Config
        {
            get { return config; }
        }
        public int TotalWeight
        {
            get { return totalWeight; }
        }
        /// <summary>
        /// Walks the list once, adding each weight to totalWeight and storing the running sum on
        /// that entry, so draws only need to compare.
        /// </summary>
        public Gachabox(List<GachaboxEntry> list, GachaboxConfig config)
        {
            entryList = list;
            this.config = config;
            totalWeight = 0;
            foreach(var entry in entryList)
            {
                totalWeight += entry.Weight;
                entry.TotalWeight = totalWeight;
            }
        }
        /// <summary>
        /// Gives the same mapping as AdsGachabox.DrawNormalItem, but reads each entry's precomputed
        /// TotalWeight. It relies on this constructor having run last over these entries; returns
        /// null for a value at or above TotalWeight, or for an empty list.
        /// </summary>
        public GachaboxEntry DrawNormalItem(int randomWeight)
        {
            foreach(var entry in entryList)
            {
                if(randomWeight < entry.TotalWeight)
                {
                    return entry;
                }
            }
            return null;
        }
    }
    public class AdvertisementContainer
    {
        public List<AdvertisementItem> AdvertisementItems;
    }
    /// <summary>
    /// Normal, Middle and Advance are GachaboxEntry lists of the type Gachabox takes; AdsGachabox
    /// is the AdGachaboxEntry list of the type the AdsGachabox class takes.
    /// </summary>
    public class GachaboxContainer
    {
        public List<GachaboxConfig> Configs;
        public List<GachaboxEntry> Normal;
        public List<GachaboxEntry> Middle;
        public List<GachaboxEntry> Advance;
        public List<AdGachaboxEntry> AdsGachabox;
    }
}
