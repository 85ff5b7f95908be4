/*
 * JSON shapes of the messages the Java SDK sends back through WBServiceProvider.NotifyCallback,
 * and of the event info sent to it; only the members the game reads or writes.
 */
using System.Collections.Generic;

namespace Gravity.Platform.Android
{
    /// <summary>
    /// Answer to LaunchGoodsPay: result 0 means paid, anything else failed with errorMsg.
    /// </summary>
    public class GoodsPayInfo
    {
        public int result;
        public string errorMsg;
    }

    public class EventInfo
    {
        public int type;
        public string eventId;
        public string eventLabel;
        public Dictionary<string, string> attributes;
    }

    public class PromoteAppInfo
    {
        public List<AppInfo> appInfoList;
    }

    public class AppInfo
    {
        public string id;
        public string icon;
    }

    public class AdsStatusChanged { }

    public class RequestAdsAddGameCoinResult { }

    public class AdsOpenResult { }

    public class ExchangeCodeResult { }
}
