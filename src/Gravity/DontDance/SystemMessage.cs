/*
 * Plain data carriers for client-side messages: system events, platform details, support mail,
 * level results, and the replies for ads, gacha boxes and rewards. The proxy serializes
 * PlatformInfo and ServiceMailMessage through WriteObject. The constructors create empty
 * collections, so anyone filling a message can add entries without first checking for null.
 */
using System;

namespace Gravity.DontDance
{

    public class SystemEventMessage
    {
        public SystemEventType type;
        public string args;
    }

    /// <summary>
    /// SetPlatformInfo sends these four public fields under the SetPlatformInfo code.
    /// </summary>
    public class PlatformInfo
    {
        public DevicePlatform devicePlatform;
        public string dataEyeID;
        public string channelID;
        public string clientVersionCode;
    }

    /// <summary>
    /// SendServiceMail serializes content and contact, and nothing else, into the request.
    /// </summary>
    public class ServiceMailMessage
    {
        public string content;
        public string contact;
    }

    public class LevelEndMessage
    {
        public LevelStarNumber starNumber;
        public GachaboxType gachaboxGrade;
        public System.Collections.Generic.Dictionary<KPIType, int> valueDictionary;

        public LevelEndMessage()
        {
            // Starts empty, so each KPIType appears only once it is added; adding the same key
            // twice throws.
            valueDictionary = new System.Collections.Generic.Dictionary<KPIType, int>();
        }
    }

    public class ViewAdReplyMessage
    {
        public AdCategory Category;
        public System.Collections.Generic.List<Reward> EntryList;

        public ViewAdReplyMessage()
        {
            EntryList = new System.Collections.Generic.List<Reward>();
        }
    }

    public class GachaboxReplyMessage
    {
        public GachaboxType Type;
        public ItemType ItemType;
        public string ItemID;
        public int Amount;
    }

    public class FreeGachaboxCountdownMessage
    {
        public GachaboxType FreeType;
        public bool HasCountdown;
        public TimeSpan Countdown;
    }

    public class RewardReplyMessage
    {
        public System.Collections.Generic.List<Reward> Rewards;

        public RewardReplyMessage()
        {
            Rewards = new System.Collections.Generic.List<Reward>();
        }
    }
    
}
