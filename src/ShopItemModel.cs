/*
 * Abstract bindable base for shop entries that wraps ShopItemData and works out the price text
 * shown to the player. For CNY-priced items it prefers the store's localized price string for the
 * item's ProductID and falls back to PriceDesc; other currencies are formatted with the currency's
 * icon name. Subclasses override the name, icon and description, and OnStoreInitCompleted
 * re-raises the two price properties so that bound views read them again.
 */
using Gravity.DataBinding;
using Gravity.DontDance;
using Gravity.Platform;
using UnityEngine;

public abstract class ShopItemModel : BindableObject
{
    #region Field
    /// <summary>
    /// Format string fetched once, in the constructor, from localization key 6; it is used only for
    /// non-CNY prices.
    /// </summary>
    protected string paymentFormatText;
    private ShopItemData nestedShopItemData;
    private string shopItemID;

    private ICommand buyCommand;

    #endregion

    #region Property
    public ShopItemData NestedShopItemData {
        get { return nestedShopItemData; }
    }

    public ItemType ItemType {
        get { return nestedShopItemData.Category; }
    }

    public ShopType ItemShopType {
        get { return nestedShopItemData.Type; }
    }

    public string ShopItemID {
        get { return shopItemID; }
    }

    public string CostCurrencyName {
        get {
            return PlayerCharacter.ConvertCurrenyTypeToIconName(nestedShopItemData.Currency);
        }
    }

    public virtual string CostCurrencyCount {
        get {
            
            var serviceMgr = ServiceProviderManager.Instance;
            // If there is no service manager, or the localized price is null or empty, the text
            // falls back to PriceDesc.
            if (serviceMgr != null && nestedShopItemData.Currency == CurrencyType.CNY)
            {
                var pricetag = serviceMgr.GetLocalizedPriceString(this.nestedShopItemData.ProductID);
                if (string.IsNullOrEmpty(pricetag))
                {
                    return nestedShopItemData.PriceDesc.ToString();
                }
                else
                {
                    return pricetag;
                }
            }
            else
            {
                return nestedShopItemData.PriceDesc.ToString();
            }
        }
    }

    /// <summary>
    /// There are three cases. CNY with a store price returns that price as it is. CNY without one
    /// formats localization key 5 with the local currency symbol and CostCurrencyCount, which then
    /// yields PriceDesc. Any other currency formats paymentFormatText with the currency icon name
    /// and CostCurrencyCount.
    /// </summary>
    public virtual string PaymentFormat {
        get {
            var priceFormat = Localization.Instance.Get(5);
            var localizedCurrencyText = PlayerCharacter.GetLocalizedCurrencySymbol();
            var serviceMgr = ServiceProviderManager.Instance;
            if (serviceMgr != null && nestedShopItemData.Currency == CurrencyType.CNY)
            {
                var pricetag = serviceMgr.GetLocalizedPriceString(this.nestedShopItemData.ProductID);
                if (!string.IsNullOrEmpty(pricetag))
                {
                    return pricetag;
                }
                else
                {
                    return string.Format(priceFormat, localizedCurrencyText, CostCurrencyCount);
                }
            }
            else if (nestedShopItemData.Currency == CurrencyType.CNY)
            {
                return string.Format(priceFormat, localizedCurrencyText, CostCurrencyCount);
            }
            else
            {
                return string.Format(paymentFormatText, CostCurrencyName, CostCurrencyCount);
            }

        }
    }

    public virtual string ItemName {
        get { return ""; }
    }

    public virtual string IconName {
        get { return ""; }
    }

    public virtual string Description {
        get { return ""; }
    }

    public ICommand BuyCommand {
        get { return buyCommand; }
        set { SetProperty(ref buyCommand, value, "BuyCommand"); }
    }
    #endregion

    #region Constructor
    public ShopItemModel(string shopItemID, ShopItemData shopItemData) {
        this.shopItemID = shopItemID;
        nestedShopItemData = shopItemData;
        paymentFormatText = Localization.Instance.Get(6);
    }
    #endregion
    #region Function
    /// <summary>
    /// Both price properties are computed on read and have no setters, so these explicit
    /// notifications are how bindings learn about newly available store prices.
    /// </summary>
    public void OnStoreInitCompleted()
    {
        NotifyPropertyChanged("CostCurrencyCount");
        NotifyPropertyChanged("PaymentFormat");
    }
    #endregion
}
