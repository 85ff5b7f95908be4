/*
 * Bindable view model for one ad reward slot. It combines the static AdvertisementItem, looked up
 * by id or by category, with a live AdvertisementItemState. The first configured reward, if any,
 * supplies the icon and amount shown. Changes to a state attached through SetItemState are relayed
 * as notifications on the derived flags.
 */
using Gravity.DataBinding;
using Gravity.DontDance;
using System.Linq;

public class AdvertisementItemModel : BindableObject
{
    #region External Data
    private AdvertisementItem nestData;
    public AdvertisementItem NestData
    {
        get { return nestData; }
    }

    private AdvertisementItemState nestState;
    public AdvertisementItemState NestState
    {
        get { return nestState; }
    }

    private RewardItemModel rewardItemModel;

    public RewardItemModel RewardItemModel
    {
        get { return rewardItemModel; }
    }
    #endregion

    #region View  Binding Object
    /// <summary>
    /// IsCountDown and CanViewAd each match one ItemState value, so at most one is true, and both
    /// are false for any other state.
    /// </summary>
    public bool IsCountDown
    {
        get
        {
            return nestState.ItemState == AdsItemSate.CountDown;
        }
    }

    public bool CanViewAd
    {
        get
        {
            return nestState.ItemState == AdsItemSate.CountDownComplete;
        }
    }

    public int ViewAdCount
    {
        get
        {
            return nestState.ViewCount;
        }
    }

    private string countDownFormat;
    public string CountDownFormat
    {
        get
        {
            return countDownFormat;
        }
        set
        {
            // FormatDescription is notified only when SetProperty reports that the value actually
            // changed.
            if (SetProperty(ref countDownFormat, value)) {
                NotifyPropertyChanged("FormatDescription");
            }
        }
    }

    public string RewardIcon {
        get {
            // rewardItemModel stays null when the ad has no rewards, so these fall back to an
            // empty icon name and an amount of 0.
            if (rewardItemModel == null) {
                return "";
            }
            return rewardItemModel.IconName;
        }
    }

    public int RewardAmount {
        get {
            if (rewardItemModel == null) {
                return 0;
            }
            return rewardItemModel.Count;
        }
    }

    private ICommand claimCommand;

    public ICommand ClaimCommand
    {
        get
        {
            return claimCommand;
        }
        set
        {
            SetProperty(ref claimCommand, value, "ClaimCommand");
        }
    }

    public AdCategory Category
    {
        get { return nestData.Category; }
    }
    #endregion

    #region Class Auto Method
    public AdvertisementItemModel(string itemID)
    {
        nestData = GameDataSet.Instance.GetAdvertisementItemData(itemID);
        // A fresh state object, so the state-based properties can be read before SetItemState
        // runs.
        nestState = new AdvertisementItemState();
        InitRewardItemModel();
    }

    public AdvertisementItemModel(AdCategory itemCategory)
    {
        nestData = GameDataSet.Instance.GetAdvertisementItemData(itemCategory);
        nestState = new AdvertisementItemState();
        InitRewardItemModel();
    }

    /// <summary>
    /// Only the first configured reward is shown.
    /// </summary>
    private void InitRewardItemModel() {
        if (nestData.RewardItems.Count > 0) {
            rewardItemModel = new RewardItemModel(nestData.RewardItems.FirstOrDefault());
        }
    }

    /// <summary>
    /// Replacing the whole state can change every derived value, so all bindings are refreshed at
    /// once; later changes arrive through OnStatePropertyChanged.
    /// </summary>
    public void SetItemState(AdvertisementItemState msg)
    {
        nestState = msg;
        nestState.PropertyChanged += OnStatePropertyChanged;
        NotifyAllPropertiesChanged();
    }
    #endregion

    /// <summary>
    /// Only ItemState changes are relayed; a ViewCount change raises no notification for
    /// ViewAdCount here.
    /// </summary>
    private void OnStatePropertyChanged(object sender, string propertyName)
    {
        if (propertyName == "ItemState")
        {
            NotifyPropertyChanged("CanViewAd");
            NotifyPropertyChanged("IsCountDown");
            NotifyPropertyChanged("CanClaim");
            return;
        }
    }

}
