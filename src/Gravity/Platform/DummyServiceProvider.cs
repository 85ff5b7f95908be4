/*
 * An IServiceProvider that needs no platform SDK: every purchase succeeds, prices are shown in US
 * dollars taken from the catalog's default price, and the remaining services do nothing. Purchase
 * stores the success callback, and the next Update runs it, so the listener hears back in a later
 * frame rather than inside the Purchase call. Setup must supply the listener and catalog before
 * purchases, price queries or ExitGame are used.
 */
using System;
using UnityEngine;

namespace Gravity.Platform
{
	public class DummyServiceProvider : MonoBehaviour, IServiceProvider
	{
	    private IServiceProviderListener listener;
	    private ProductDataCollection productCollection;
	    /// <summary>
	    /// A single slot: a second Purchase before the next Update replaces the first, so only the
	    /// later product is reported.
	    /// </summary>
	    private Action pendingAction;
	    private bool enableDebug = false;

	    private static DummyServiceProvider instance;
	    public static DummyServiceProvider Instance
	    {
	        get
	        {
	            if (!instance)
	            {
	                instance = CreateInstance();
	            }
	            return instance;
	        }
	    }

	    private static DummyServiceProvider CreateInstance()
	    {
	        GameObject obj = new GameObject("DummyServiceProvider");
	        return obj.AddComponent<DummyServiceProvider>();
	    }

	    /// <summary>
	    /// Reports ready even before Setup.
	    /// </summary>
	    public bool IsReady { get { return true; } }

	    //////////////////////////////////////////////////////////////////////
	    //  Unity methods

	    private void Awake()
	    {
	        Debug.Log("Created DummyServiceProvider");
	        DontDestroyOnLoad(gameObject);
	    }

	    private void Update()
	    {
	        if (pendingAction != null)
	        {
	            // Runs the deferred callback once and then clears it.
	            pendingAction();
	            pendingAction = null;
	        }
	    }

	    //////////////////////////////////////////////////////////////////////
	    //  IServiceProvider implementation

	    public void Setup(IServiceProviderListener listener, ProductDataCollection collection)
	    {
	        this.listener = listener;
	        productCollection = collection;
	    }

	    public void Initialize() { }

	    public bool CanPurchase(string productID)
	    {
	        return true;
	    }

	    public void Purchase(PurchaseArgs args)
	    {
	        // Without a listener there is no one to notify, so the purchase is dropped with a
	        // warning.
	        if (listener == null)
	        {
	            Debug.LogWarning("Listener is null");
	            return;
	        }
	        if (enableDebug)
	        {
	            Debug.LogFormat("DummyStore purchase product {0}", args.ToJson());
	        }
	        pendingAction = () =>
	        {
	            listener.OnPurchaseSucceeded(args);
	        };
	    }

	    public void RateGame() { }
	    public void ShowForum() { }
	    public void StartRecord() { }
	    public void StopRecording() { }
	    
	    public void RestorePurchases() { }

	    public string GetLocalizedPriceString(string productID)
	    {
	        var productData = productCollection.GetProductDataByProductID(productID);
	        // Two decimals, e.g. 4.99 gives "$ 4.99" and 5 gives "$ 5.00".
	        return string.Format("$ {0:F2}", productData.defaultPrice);
	    }

	    public string GetLocalizedCurrencyCode(string productID)
	    {
	        var productData = productCollection.GetProductDataByProductID(productID);
	        return "USD";
	    }

	    public decimal GetLocalizedPrice(string productID)
	    {
	        var productData = productCollection.GetProductDataByProductID(productID);
	        return productData.defaultPrice;
	    }

	    public void ExitGame()
	    {
	        // Always takes the in-game exit prompt path.
	        listener.OnShowGameExit();
	    }
	}
}
