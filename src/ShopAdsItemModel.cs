/*
 * Shop entry for an advertisement offer. The icon and description come from the AdvertisementItem,
 * and PaymentFormat returns a single localized string (key 13), bypassing the base class's
 * currency and store-price formatting.
 */
using Gravity.DataBinding;
using Gravity.DontDance;

public class ShopAdsItemModel : ShopItemModel
{
	#region Field
	private AdvertisementItem itemData;
    #endregion

    #region Property
    public override string IconName {
        get { return itemData.ItemIcon; }
    }

    public override string Description {
        get { return itemData.Description; }
    }

    public override string PaymentFormat {
        get {
            return Localization.Instance.Get(13);
        }
    }
    #endregion

    #region Constructor
    public ShopAdsItemModel(string shopItemID, ShopItemData shopItemData, AdvertisementItem itemData) : base(shopItemID, shopItemData) {
        this.itemData = itemData;
    }
    #endregion
}
