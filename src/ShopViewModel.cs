/*
 * Builds the shop panel's data once in Start. LoadData splits the bag's package items into the
 * remove-ads item and the normal shop entries, adds currency items from the shop data table, keeps
 * an advertisement entry as the free diamond item, and then gives listed entries a buy command.
 * Buy commands route to BagManager, while the remove-ads command reuses that item's own
 * BuyCommand. The view model registers with BindUtility only after the list is filled and removes
 * itself in OnDestroy.
 */
using Gravity.DataBinding;
using Gravity.DontDance;

public class ShopViewModel : BindableMonoBehaviour
{
    private const string BindingName = "ShopViewModel";

    //去除廣告
    private GamePackageItemModel removeAdsIteModel;

    //免費鑽石
    private ShopAdsItemModel freeDiamondItemModel;

    //商品列表
    private ObservableList<ShopItemModel> shopItemList;

    public GamePackageItemModel RemoveAdsIteModel
    {
        get
        {
            return this.removeAdsIteModel;
        }
    }
    public ShopAdsItemModel FreeDiamondItemModel
    {
        get
        {
            return this.freeDiamondItemModel;
        }
    }

    public ObservableList<ShopItemModel> ShopItemList
    {
        get
        {
            return this.shopItemList;
        }
        set
        {
            SetProperty(ref this.shopItemList, value);
        }
    }

    /// <summary>
    /// 關閉面板命令
    /// </summary>
    public ICommand CloseCommand { get; private set; }

    /// <summary>
    /// 購買去廣告命令
    /// </summary>
    public ICommand RemoveAdsCommand { get; private set; }

    #region Unity functions

    private void Start()
    {
        this.shopItemList = new ObservableList<ShopItemModel>();
        this.CloseCommand = new RelayCommand(this.OnCloseMessagebox);
        this.RemoveAdsCommand = new RelayCommand(this.RemoveAds);

        // Loads before AddSource, so the first binding already sees the filled list.
        this.LoadData();

        BindUtility.AddSource(this, BindingName);
    }

    private void OnDestroy()
    {
        BindUtility.RemoveSource(this);
    }

    #endregion

    private void RemoveAds()
    {
        if (this.removeAdsIteModel != null)
        {
            // Runs the package item's own BuyCommand. When no ExemptAD item was found, only the
            // sound step runs.
            this.removeAdsIteModel.BuyCommand.Execute();
        }
        this.PlayButtonAudio();
    }

    private void OnCloseMessagebox()
    {
        this.PlayButtonAudio();

        MessageBoxManager.Instance.Close("ShopMessagebox");
    }

    private void BuyShopItem(ShopItemModel currentItem)
    {
        if (currentItem == null)
            return;


        // Skips the purchase when BagManager has no instance.
        if (BagManager.Instance != null)
        {
            BagManager.Instance.BuyShopItem(currentItem);
        }

        if (GameAudioManager.Instance != null)
        {
        }

    }

    private void LoadData()
    {
        PlayerMessage playerMsg = PlayerCharacter.Instance.PlayerMsg;

        foreach (GamePackageItemModel item in BagManager.Instance.PackageItemList)
        {
            // An ExemptAD item becomes the remove-ads entry, and a later one replaces an earlier
            // one. Other NormalShop packages are listed only when none of their category bits are
            // set in the player's PackageFlag. For example, flag 0b0110 with category 0b0100 ANDs
            // to 0b0100, so that package is left out.
            if(item.ItemCategory == PackageCategoryFlag.ExemptAD)
                this.removeAdsIteModel = item;
            else if (item.ItemShopType == ShopType.NormalShop && (playerMsg.PaymentState.PackageFlag & item.NestPackageItemData.ItemCategory) == 0)
                this.shopItemList.Add(item);
        }

        GameDataSet gameDataSet = GameDataSet.Instance;
        foreach (System.Collections.Generic.KeyValuePair<string, ShopItemData> pair in gameDataSet.shopItemDataDictionary)
        {
            // Only NormalShop entries are used. Currency entries are appended after the packages,
            // and an advertisement entry becomes the free diamond item, with the last one found
            // replacing earlier ones. Other categories are ignored.
            if (pair.Value.Type != ShopType.NormalShop) continue;
            switch (pair.Value.Category)
            {
                case ItemType.Currency:
                    CurrencyItemData currencyItemData = gameDataSet.GetCurrencyItemData(pair.Value.ItemRef.ItemID);
                    ShopCurrencyItemModel itemModel = new ShopCurrencyItemModel(pair.Key, pair.Value, currencyItemData);
                    this.shopItemList.Add(itemModel);
                    break;
                case ItemType.Advertisement:
                    AdvertisementItem adsData = gameDataSet.GetAdvertisementItemData(pair.Value.ItemRef.ItemID);
                    ShopAdsItemModel shopAdsItemModel = new ShopAdsItemModel(pair.Key, pair.Value, adsData);
                    // This command plays the ad for that data's category instead of going through
                    // BuyShopItem.
                    shopAdsItemModel.BuyCommand = new RelayCommand(() =>
                    {
                        AdvertisementViewModel.PlayAd(adsData.Category);
                    });
                    this.freeDiamondItemModel = shopAdsItemModel;
                    break;
            }
        }

        this.InitItemBuyCommand();
    }

    private void InitItemBuyCommand()
    {
        foreach (ShopItemModel item in this.shopItemList)
        {
            // This is a break, not a continue: the loop stops at the first Advertisement-type
            // entry, and every entry after it keeps the BuyCommand it already had.
            if (item.ItemType == ItemType.Advertisement)
            {
                break;
            }
            // Each lambda captures its own item and hands it to BuyShopItem.
            ShopItemModel currentItem = item;
            item.BuyCommand = new RelayCommand(() =>
            {
                BuyShopItem(currentItem);
            });
        }
    }

    /// <summary>
    /// 播放按鈕的音效
    /// </summary>
    private void PlayButtonAudio()
    {
        if (GameAudioManager.Instance != null)
        {
        }
    }
}
