/*
 * A Unity singleton that bridges the game's store, ads, promotion and exit services to a Java
 * plugin over JNI. Awake finds the Java singleton and the current activity and registers one
 * handler per reply name. Fire-and-forget commands go through SendToJava, which runs them on the
 * Android UI thread, while queries that need a value call the Java object directly and block.
 * Replies come back through NotifyCallback as a method name plus a JSON payload, which it
 * dispatches to the matching handler. Setup must supply the listener and product catalog before
 * purchases, price queries or ExitGame are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Gravity.DontDance;

namespace Gravity.Platform.Android
{
	public class WBServiceProvider : MonoBehaviour, IServiceProvider
	{
	    private AndroidJavaClass javaClass;
	    private AndroidJavaObject javaObject;
	    private AndroidJavaObject mainActivity;

	    private ProductDataCollection products;
	    private IServiceProviderListener listener;
	    /// <summary>
	    /// The purchase awaiting a LaunchGoodsPay reply; there is one slot, so a reply is always
	    /// reported against the most recent Purchase.
	    /// </summary>
	    private PurchaseArgs pendingProduct;
	    /// <summary>
	    /// Set only by Setup, not by Awake, so IsReady stays false until Setup runs.
	    /// </summary>
	    private bool pluginInitialized;
	    /// <summary>
	    /// When true, turns on logging and makes DoPurchase charge 1 unit instead of the real
	    /// price.
	    /// </summary>
	    private bool enableDebug = false;

	    internal event Action<AdsStatusChanged> AdsStatusChangeEvent;
	    internal event Action<RequestAdsAddGameCoinResult> RequestAdsAddGameCoinEvent;
	    internal event Action<AdsOpenResult> AdsOpenResultEvent;

	    public const string JavaClassName = "com.welsato.rollball.wb.WBServiceProvider";
	    /// <summary>
	    /// Maps the method name in a JavaMessage to its handler; filled once in Awake.
	    /// </summary>
	    private Dictionary<string, Action<string>> messageHandlers;

	    /// <summary>
	    /// Only the latest callback is kept and it is not cleared after firing, so later
	    /// GetPromoteApps replies also reach it.
	    /// </summary>
	    private Action<PromoteAppInfo> pendingGetPromoteAppsCallback;

	    private static WBServiceProvider instance;
	    public static WBServiceProvider Instance
	    {
	        get
	        {
	            // Unity's bool conversion treats a destroyed component as missing, so a destroyed
	            // instance is replaced by a new GameObject.
	            if (!instance)
	            {
	                instance = CreateInstance();
	            }
	            return instance;
	        }
	    }

	    private static WBServiceProvider CreateInstance()
	    {
	        GameObject obj = new GameObject("WBServiceProvider");
	        return obj.AddComponent<WBServiceProvider>();
	    }

	    public bool IsReady { get { return pluginInitialized; } }

	    //////////////////////////////////////////////////////////////////////

	    private void Awake()
	    {
	        if (enableDebug)
	        {
	            Debug.LogFormat("Created {0}", GetType().Name);
	        }

	        // Attaches the calling thread to the JVM before the first JNI calls.
	        AndroidJNI.AttachCurrentThread();
	        javaClass = new AndroidJavaClass(JavaClassName);

	        // Every later call, both queued and synchronous, goes to this Java object returned by
	        // the static GetInstance.
	        javaObject = javaClass.CallStatic<AndroidJavaObject>("GetInstance");

	        // The using block releases only the UnityPlayer class handle; the activity is kept for
	        // runOnUiThread.
	        using (var playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
	        {
	            mainActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
	        }

	        messageHandlers = new Dictionary<string, Action<string>>();
	        // Dictionary.Add throws on a repeated key, so handlers can be registered only once per
	        // instance.
	        RegisterHandlers();

	        // Keeps the bridge alive across scene loads.
	        DontDestroyOnLoad(gameObject);
	    }

	    private void RegisterHandlers()
	    {
	        messageHandlers.Add("OnLaunchGoodsPay", OnLaunchGoodsPay);
	        messageHandlers.Add("OnGameExit", OnGameExit);
	        messageHandlers.Add("OnUserExchangeCode", OnUserExchangeCode);
	        messageHandlers.Add("OnAdsStatusChanged", OnAdsStatusChanged);
	        messageHandlers.Add("OnAdsRequestAddGameCoin", OnAdsRequestAddGameCoin);
	        messageHandlers.Add("OnAdsOpenResult", OnAdsOpenResult);
	        messageHandlers.Add("OnGetPromoteApps", OnGetPromoteApps);
	    }

	    //////////////////////////////////////////////////////////////////////
	    //  IServiceProvider implementation

	    public void Setup(IServiceProviderListener listener, ProductDataCollection products)
	    {
	        this.listener = listener;
	        this.products = products;

	        pluginInitialized = true;
	    }

	    public void Purchase(PurchaseArgs product)
	    {
	        if (enableDebug)
	        {
	            Debug.LogFormat("Purchase: product={0}", product.ToJson());
	        }

	        // An unknown ID returns null from the catalog; the purchase is then dropped with an
	        // error log and the listener is not notified.
	        if (products.GetProductDataByProductID(product.productID) == null)
	        {
	            Debug.LogError("Invalid productID");
	            return;
	        }

	        // An earlier purchase is still unanswered; it is overwritten, so its outcome will be
	        // reported against this product.
	        if (pendingProduct != null)
	        {
	            Debug.LogWarningFormat("PendingProduct is not null");
	        }

	        pendingProduct = product;

	        DoPurchase(product);
	    }

	    private void DoPurchase(PurchaseArgs product)
	    {
	        ProductData productData = products.GetProductDataByProductID(product.productID);
	        // The cast truncates toward zero, e.g. a defaultPrice of 6.5 becomes 6.
	        int price = (int)productData.defaultPrice;
	        if (enableDebug)
	        {
	            price = 1;
	        }

	        if (enableDebug)
	        {
	            Debug.Log(string.Format("商品描述：{0}", productData.productName));
	        }

	        var request = new GoodsRequestInfo();
	        // Multiplies by 100 before sending, e.g. 6 becomes 600, or 100 when debug forces the
	        // price to 1.
	        request.productPrice = price * 100;
	        request.productName = productData.productName;
	        // The Java side identifies the product by VIGamePayCode, not by the productID string.
	        request.productId = productData.VIGamePayCode;
	        request.productDesc = productData.productName;

	        SendToJava("LaunchGoodsPay", request.ToJson());
	    }

	    public void ExitGame()
	    {
	    	// Asks Java synchronously; if it reports true, Java handles the exit, otherwise the
	    	// listener is told to show the game's own exit prompt.
	    	if (IsExitGame())
	        {
	            SendToJava("ExitGame");
	        }
	        else
	        {
	            listener.OnShowGameExit();
	        }
	    }

	    public void RestorePurchases()
	    {

	    }

	    public void RateGame() { }
	    public void ShowForum() { }
	    public void StartRecord() { }
	    public void StopRecording() { }
	    
	    public string GetLocalizedPriceString(string productID)
	    {
	        var productData = products.GetProductDataByProductID(productID);
	        var currencyCode = GetLocalizedCurrencyCode(productID);
	        // Symbol followed by the untruncated default price, e.g. "￥6"; an unknown ID leaves
	        // productData null and throws here.
	        return string.Format("{0}{1}", currencyCode, productData.defaultPrice);
	    }

	    public string GetLocalizedCurrencyCode(string productID)
	    {
	        // The same fixed symbol is returned for every product.
	        return "￥";
	    }

	    public decimal GetLocalizedPrice(string productID)
	    {
	        var productData = products.GetProductDataByProductID(productID);
	        return productData.defaultPrice;
	    }

	    //////////////////////////////////////////////////////////////////////////////////////////////// 

	    public void GetPromoteApps(Action<PromoteAppInfo> callback)
	    {
	        pendingGetPromoteAppsCallback = callback;
	        // The reply arrives later through OnGetPromoteApps.
	        SendToJava("GetPromoteApps");
	    }

	    public void ClickPromoteApp(string itemID)
	    {
	        SendToJava("ClickPromoteApp", itemID);
	    }

	    public void ShowPromoteApp(string itemID)
	    {
	        SendToJava("ShowPromoteApp", itemID);
	    }

	    public int GetPaymentButtonType(int payID)
	    {
	        // A direct JNI call that blocks the caller and returns a value, unlike the queued
	        // SendToJava commands.
	        return javaObject.Call<int>("GetPaymentButtonType", payID);
	    }

	    public void UserExchangeCode(string code)
	    {
	        SendToJava("UserExchangeCode", code);
	    }

	    public void OpenActivityPage()
	    {
	        SendToJava("OpenActivityPage");
	    }

	    public void OpenNoticePage()
	    {
	        SendToJava("OpenNoticePage");
	    }

	    public bool CheckIsHaveNotice()
	    {
	        return javaObject.Call<bool>("CheckIsHaveNotice");
	    }

	    public void OpenRank()
	    {
	        SendToJava("OpenRank");
	    }

	    public void OpenUserLisence()
	    {
	        SendToJava("OpenUserLisence");
	    }

	    public int GetMarketType()
	    {
	        return javaObject.Call<int>("GetMarketType");
	    }

	    public int GetGiftControl(int ctrl)
	    {
	        return javaObject.Call<int>("GetGiftControl", ctrl);
	    }

	    public bool IsMoreGame()
	    {
	        return javaObject.Call<bool>("IsMoreGame");
	    }

	    public void OpenMoreGame()
	    {
	        SendToJava("OpenMoreGame");
	    }

	    public bool IsExitGame()
	    {
	        return javaObject.Call<bool>("IsExitGame");
	    }

	    public void SystemExitGame()
	    {
	        SendToJava("SystemExitGame");
	    }

	    public void OpenAds(string adPositionName)
	    {
	        if (enableDebug)
	        {
	            Debug.Log("OpenAds : " + adPositionName);
	        }
	        SendToJava("OpenAds", adPositionName);
	    }

	    public bool CheckAdIsReady(string adPositionName)
	    {
	        if (enableDebug)
	        {
	            Debug.Log("CheckAdIsReady : " + adPositionName);
	        }
	        return javaObject.Call<bool>("CheckAdIsReady", adPositionName);
	    }

	    public bool CheckIsAdOpen(string adPositionName)
	    {
	        if (enableDebug)
	        {
	            Debug.Log("CheckIsAdOpen : " + adPositionName);
	        }
	        return javaObject.Call<bool>("CheckIsAdOpen", adPositionName);
	    }

	    public void CloseAds(string adPositioname)
	    {
	        if (enableDebug)
	        {
	            Debug.Log("CloseAds : " + adPositioname);
	        }
	        SendToJava("CloseAds", adPositioname);
	    }

	    public int GetVideoLimitOpenNum()
	    {
	        return javaObject.Call<int>("GetVideoLimitOpenNum");
	    }

	    private void OnAdsStatusChanged(string json)
	    {
	        if (enableDebug)
	        {
	            Debug.Log("OnAdsStatusChanged : " + json);
	        }

	        // Parsed even when no one is subscribed; the event fires only when there is a
	        // subscriber.
	        var result = json.FromJson<AdsStatusChanged>();
	        
	        if (AdsStatusChangeEvent != null)
	        {
	            if (enableDebug)
	            {
	                Debug.Log("OnAdsStatusChanged : " + result);
	            }
	            AdsStatusChangeEvent(result);
	        }
	    }

	    private void OnAdsRequestAddGameCoin(string json)
	    {
	        if (enableDebug)
	        {
	            Debug.Log("OnAdsRequestAddGameCoin : " + json);
	        }

	        var result = json.FromJson<RequestAdsAddGameCoinResult>();

	        if (RequestAdsAddGameCoinEvent != null)
	        {
	            if (enableDebug)
	            {
	                Debug.Log("OnAdsRequestAddGameCoin : " + result);
	            }
	            RequestAdsAddGameCoinEvent(result);
	        }
	    }

	    private void OnAdsOpenResult(string json)
	    {
	        if (enableDebug)
	        {
	            Debug.Log("OnAdsOpenResult : " + json);
	        }

	        var result = json.FromJson<AdsOpenResult>();

	        if (AdsOpenResultEvent != null)
	        {
	            if (enableDebug)
	            {
	                Debug.Log("AdsOpenResultEvent : " + result);
	            }
	            AdsOpenResultEvent(result);
	        }
	    }

	    public void SendEvent(string eventId, Dictionary<string, string> attributes)
	    {
	        var info = new EventInfo();
	        // The payload type depends on the attribute count: none or null gives type 1 with only
	        // the ID; one entry gives type 2 with its value as the label and its key dropped, e.g.
	        // {"level":"3"} sends label "3"; two or more give type 3 with the whole dictionary.
	        if (attributes == null || attributes.Count < 1)
	        {
	            info.type = 1;
	        }
	        else if (attributes.Count == 1)
	        {
	            info.type = 2;
	            info.eventLabel = attributes.Values.FirstOrDefault();
	        }
	        else
	        {
	            info.type = 3;
	            info.attributes = attributes;
	        }        
	        info.eventId = eventId;

	        var json = info.ToJson();

	        if (enableDebug)
	        {
	            Debug.Log("SendEvent : " + json);
	        }
	        SendToJava("SendEvent", json);
	    }

	    private void OnGetPromoteApps(string json)
	    {
	        if (enableDebug)
	        {
	            Debug.Log("OnGetPromoteApps : " + json);
	        }

	        var result = json.FromJson<PromoteAppInfo>();

	        if (pendingGetPromoteAppsCallback != null)
	        {
	            pendingGetPromoteAppsCallback(result);
	        }
	    }

	    private void OnUserExchangeCode(string json)
	    {
	        var result = json.FromJson<ExchangeCodeResult>();
	    }

	    private void OnLaunchGoodsPay(string json)
	    {
	        if (enableDebug)
	        {
	            Debug.LogFormat("OnPay, json={0}", json);
	        }

	        GoodsPayInfo key = json.FromJson<GoodsPayInfo>();
	        // A result of 0 means success; any other value is a failure, reported with Java's
	        // error text or a fixed fallback if that text is empty.
	        if (key.result == 0)
	        {
	            listener.OnPurchaseSucceeded(pendingProduct);
	        }
	        else
	        {
	            var message = key.errorMsg;
	            if (string.IsNullOrEmpty(message))
	            {
	                message = "支付失败";
	            }
	            listener.OnPurchaseFailed(pendingProduct, message);
	        }

	        // Cleared after either outcome so the next Purchase does not warn about a pending
	        // product.
	        pendingProduct = null;
	    }

	    private void OnGameExit(string json)
	    {
	        if (enableDebug)
	        {
	            Debug.Log("==> OnGameExit " + json);
	        }

	        // The payload must be a JSON boolean: true reports the exit to the listener, false
	        // asks it to show the exit prompt.
	        var isExit = json.FromJson<bool>();
	        if (isExit)
	        {
	            listener.OnGameExit(isExit);
	        }
	        else
	        {
	            listener.OnShowGameExit();
	        }
	    }

	    //////////////////////////////////////////////////////////////////////
	    //  Internal helper methods 

	    protected void SendToJava(string methodName, params object[] args)
	    {
	        try
	        {
	            // Queues the call onto the Android UI thread and returns at once; the catch covers
	            // only posting the runnable, not exceptions thrown later inside it.
	            mainActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
	            {
	                javaObject.Call(methodName, args);
	            }));
	        }
	        catch (System.Exception e)
	        {
	            Debug.LogException(e);
	        }
	    }

	    protected void NotifyCallback(string json)
	    {
	        // args is passed to the handler unparsed, because each handler deserializes its own
	        // type.
	        var message = json.FromJson<JavaMessage>();
	        Action<string> handler;
	        if (messageHandlers.TryGetValue(message.method, out handler))
	        {
	            handler(message.args);
	            return;
	        }
	        // Unknown method names are ignored, with a warning only when debugging.
	        if (enableDebug)
	        {
	            Debug.LogWarningFormat("Unhandled message, method={0}, args={1}", message.method, message.args);
	        }
	    }
	}
}
