// Part of the stand-in of the Unity engine: a C# stand-in of the Java side the game's Android bridge talks to (the Unity
// player/activity and the store SDK class used by WBServiceProvider). As a billing stand-in it answers every payment unpaid;
// it promotes the apps of its data file StoreSdk/PromoteApps.json and has no ads. Answers go back as UnitySendMessage does:
// NotifyCallback on the named GameObject, with {"method": handler, "args": json}, delivered at the start of the next frame.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class JavaSdk
    {
        internal static void RegisterAll()
        {
            AndroidJavaObject.Register("com.unity3d.player.UnityPlayer", typeof(UnityPlayer));
            AndroidJavaObject.Register("com.welsato.rollball.wb.WBServiceProvider", typeof(StoreSdk));
        }

        internal class UnityPlayer
        {
            public static Activity currentActivity { get; } = new Activity();

            /// <summary>Calls methodName(message) on the active GameObject named gameObjectName, next frame.</summary>
            public static void UnitySendMessage(string gameObjectName, string methodName, string message)
                => Engine.Post(() => GameObject.Find(gameObjectName)?.SendMessage(methodName, message, SendMessageOptions.DontRequireReceiver));
        }

        internal class Activity
        {
            public void runOnUiThread(AndroidJavaRunnable runnable) => runnable();
        }

        /// <summary>The store SDK: every payment fails (unpaid), the apps of StoreSdk/PromoteApps.json promoted (their shows and
        /// clicks logged), no notice, no ads, no SDK exit dialog.</summary>
        internal class StoreSdk
        {
            const string Receiver = "WBServiceProvider";
            static readonly StoreSdk instance = new StoreSdk();
            public static StoreSdk GetInstance() => instance;

            static void Reply(string method, string args)
                => UnityPlayer.UnitySendMessage(Receiver, "NotifyCallback", JsonConvert.SerializeObject(new { method, args }));

            public void LaunchGoodsPay(string requestJson) => Reply("OnLaunchGoodsPay", JsonConvert.SerializeObject(new { result = 1, errorMsg = "" }));
            /// <summary>The data file's apps, each icon the file:// address of its image file beside the program.</summary>
            public void GetPromoteApps()
            {
                var folder = Path.Combine(AppContext.BaseDirectory, "StoreSdk");
                var apps = JObject.Parse(File.ReadAllText(Path.Combine(folder, "PromoteApps.json")));
                foreach (var app in apps["appInfoList"]) app["icon"] = "file://" + Path.Combine(folder, (string)app["icon"]);
                Reply("OnGetPromoteApps", apps.ToString(Formatting.None));
            }
            public void ExitGame() => Reply("OnGameExit", "false");
            public void UserExchangeCode(string code) => Reply("OnUserExchangeCode", "{}");
            public void SystemExitGame() => Engine.Post(Application.Quit);
            public void ClickPromoteApp(string itemID) => Debug.Log("Promoted app clicked: " + itemID);
            public void ShowPromoteApp(string itemID) => Debug.Log("Promoted app shown: " + itemID);
            public void OpenActivityPage() { }
            public void OpenNoticePage() { }
            public void OpenRank() { }
            public void OpenUserLisence() { }
            public void OpenMoreGame() { }
            public void SendEvent(string eventJson) { }
            public void OpenAds(string adPositionName) { }
            public void CloseAds(string adPositionName) { }
            public int GetPaymentButtonType(int payID) => 0;
            public bool CheckIsHaveNotice() => false;
            public int GetMarketType() => 0;
            public int GetGiftControl(int ctrl) => 0;
            public bool IsMoreGame() => false;
            public bool IsExitGame() => false;
            public bool CheckAdIsReady(string adPositionName) => false;
            public bool CheckIsAdOpen(string adPositionName) => false;
            public int GetVideoLimitOpenNum() => 0;
            static string clipboard = "";
            public void SetClipboard(string text) => clipboard = text ?? "";
            public string GetClipboard() => clipboard;
            public string GetChannelID() => "StandIn";
        }
    }
}
