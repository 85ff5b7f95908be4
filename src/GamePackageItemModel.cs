/*
 * Shop item view model for a package. It wraps PackageItemData, turns the package's reward entries
 * into a bindable RewardItemModel list, and works out ownership by testing the player's
 * payment-state PackageFlag bitmask against the package category. At construction it subscribes to
 * the payment state's PropertyChanged and relays PackageFlag changes as IsOwnPackage
 * notifications, so bound views refresh.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Gravity.DataBinding;
using Gravity.DontDance;

public class GamePackageItemModel : ShopItemModel
{
    #region Field

    private PackageItemData nestPackageItemData;
    private PaymentStateMessage paymentMsg;

    private ObservableList<RewardItemModel> rewardList;

    #endregion

    #region Property
    
    public PackageItemData NestPackageItemData {
        get { return nestPackageItemData; }
    }

    public PackageCategoryFlag ItemCategory {
        get { return nestPackageItemData.ItemCategory; }
    }

    public string PackageID {
        get { return nestPackageItemData.ItemID; }
    }

    public override string ItemName {
        get {
            return Localization.Instance.Get(nestPackageItemData.Name);
        }
    }

    public override string IconName {
        get { return nestPackageItemData.IconName; }
    }

    public override string Description {
        get { return nestPackageItemData.Description; }
    }

    public bool IsOwnPackage {
        // This is a bitmask test. For example, PackageFlag 0b0110 with category 0b0100 gives
        // 0b0100, which is nonzero, so the package is owned; with category 0b0001 the result is 0
        // and it is not owned.
        get { return (paymentMsg.PackageFlag & nestPackageItemData.ItemCategory) != 0; }
    }

    public ObservableList<RewardItemModel> RewardList {
        get { return rewardList; }
        set { SetProperty(ref rewardList, value, "RewardList"); }
    }

    public ICommand OpenCommand {
        get;
        private set;
    }

    #endregion

    #region Constructor
    public GamePackageItemModel(string shopItemID, ShopItemData shopItemData, PackageItemData packageItemData) : base(shopItemID, shopItemData) {
        nestPackageItemData = packageItemData;
        rewardList = new ObservableList<RewardItemModel>();

        // A package whose Data is null leaves the reward list empty instead of failing.
        if (nestPackageItemData.Data != null) {
            foreach (var reward in nestPackageItemData.Data) {
                RewardItemModel item = new RewardItemModel();
                item.SetRewardItemInfo(reward.ItemType, reward.ItemID, reward.Amount);
                rewardList.Add(item);
            }
        }
        paymentMsg = PlayerCharacter.Instance.PlayerMsg.PaymentState;
        paymentMsg.PropertyChanged += OnPaymentMsgPropertyChanged;

        OpenCommand = new RelayCommand(OpenMessagebox, null);
    }
    #endregion

    #region Delegate Event Function
    private void OnPaymentMsgPropertyChanged(object sender, string propertyName) {
        // IsOwnPackage is computed on read and has no setter, so this relay is its only change
        // notification.
        if (propertyName == "PackageFlag") {
            NotifyPropertyChanged("IsOwnPackage");
        }
    }
    #endregion
    #region Function
    private void OpenMessagebox() {
        PlayConfirmAudio();
    }

    private void PlayConfirmAudio() {
    }
    #endregion
}
