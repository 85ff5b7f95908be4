/*
 * Scene component that owns the product catalog and the active service provider and relays
 * provider callbacks to game code as C# events. Awake registers the manager, creates the catalog
 * and gets the provider; Init then hands the provider this listener and the catalog. Purchase and
 * the other commands forward to the provider, and each On* callback re-raises its event only when
 * there are subscribers. Because the catalog is passed by reference, products added after Init are
 * still visible to the provider.
 */
using System;
using UnityEngine;

namespace Gravity.Platform
{
	public class ServiceProviderManager : MonoBehaviour, IServiceProviderListener
	{
	    //////////////////////////////////////////////////////////////////////////////////////////////// 

	    public event Action<PurchaseArgs> PurchaseSucceeded;
	    public event Action<PurchaseArgs, string> PurchaseFailed;
	    public event Action<PurchaseArgs> RestoreProductItem;
	    public event Action StoreInitCompleted;
	    public event Action<bool> StartRecordComplete;
	    public event Action<bool> StopRecordComplete;
	    public event Action<bool> OnGameExitComplete;
	    public event Action OnShowGameExitComplete;

	    
	    //////////////////////////////////////////////////////////////////////
	    //  fields

	    private IServiceProvider currentSP;
	    public IServiceProvider CurrentSP { get { return currentSP; } }

	    private ProductDataCollection products;
	    public ProductDataCollection Products { get { return products; } }


	    private static ServiceProviderManager instance;
	    public static ServiceProviderManager Instance
	    {
	        get
	        {
	            if (!instance)
	            {
	                // Falls back to a scene search when nothing is registered, and returns null
	                // with a log if none is found.
	                instance = FindObjectOfType(typeof(ServiceProviderManager)) as ServiceProviderManager;
	                if (!instance)
	                {
	                    Debug.Log("Can not find PlatformManager instance");
	                }
	            }
	            return instance;
	        }
	    }

	    private void OnDisable()
	    {
	        // Clearing on disable makes the next Instance access search the scene again instead of
	        // returning this disabled manager.
	        instance = null;
	    }

	    //////////////////////////////////////////////////////////////////////

	    private void Awake()
	    {
	        instance = this;

	        // The catalog must exist before Init passes it to the provider.
	        products = new ProductDataCollection();
	        currentSP = CreateServiceProvider();
	    }

	    private IServiceProvider CreateServiceProvider()
	    {
	        // Gets the WB provider singleton, which creates its own persistent GameObject on first
	        // access.
	        return Gravity.Platform.Android.WBServiceProvider.Instance;
	    }

	    public void Init()
	    {
	        // For the WB provider, this is what sets IsReady; until it runs, Purchase fails
	        // immediately.
	        this.currentSP.Setup(this, products);
	    }

	    public void OnInitialized()
	    {
	        if (StoreInitCompleted != null)
	        {
	            StoreInitCompleted();
	        }
	    }



	    public void Purchase(PurchaseArgs product)
	    {
	        if (!currentSP.IsReady)
	        {
	            // Localized string 30 is the failure text; it is reported at once through the same
	            // PurchaseFailed event the provider uses.
	            var message = Localization.Instance.Get(30);
	            Debug.Log(message);
	            OnPurchaseFailed(product, message);
	            return;
	        }
	        currentSP.Purchase(product);
	    }

	    public void RestorePurchases()
	    {
	        currentSP.RestorePurchases();
	    }
	    
	    public void RateGame()
	    {
	        currentSP.RateGame();
	    }

	    public void ShowForum()
	    {
	        currentSP.ShowForum();
	    }

	    public void StartRecord()
	    {
	        currentSP.StartRecord();
	    }

	    public void StopRecording()
	    {
	        currentSP.StopRecording();
	    }

	    public string GetLocalizedPriceString(string productID)
	    {
	        return currentSP.GetLocalizedPriceString(productID);
	    }

		public void ExitGame()
		{
			currentSP.ExitGame();
		}

	    //////////////////////////////////////////////////////////////////////////////////////////////// 

	    public void OnPurchaseFailed(PurchaseArgs product, string error)
	    {
	        // The null check is needed because raising an event with no subscribers throws; the
	        // other On* methods follow the same pattern.
	        if (PurchaseFailed != null)
	        {
	            PurchaseFailed(product, error);
	        }
	    }

	    public void OnPurchaseSucceeded(PurchaseArgs product)
	    {
	        if (PurchaseSucceeded != null)
	        {
	            PurchaseSucceeded(product);
	        }
	    }

	    public void OnRestoreProductItem(PurchaseArgs product)
	    {
	        if (RestoreProductItem != null)
	        {
	            RestoreProductItem(product);
	        }
	    }

	    public void OnStartRecord(bool success)
	    {
	        if (StartRecordComplete != null)
	        {
	            StartRecordComplete(success);
	        }
	    }

	    public void OnStopRecord(bool success)
	    {
	        if (StopRecordComplete != null)
	        {
	            StopRecordComplete(success);
	        }
	    }

	    public void OnGameExit(bool isExit)
	    {
	    	if (OnGameExitComplete != null)
	        {
	            OnGameExitComplete(isExit);
	        }
	    }

	    public void OnShowGameExit()
	    {
	    	if (OnShowGameExitComplete != null)
	        {
	            OnShowGameExitComplete();
	        }
	    }
	}
}
