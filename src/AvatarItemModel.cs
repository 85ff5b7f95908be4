/*
 * Wraps one character's static data and the player's ownership record for one selectable avatar
 * cell, and exposes display, ownership, lock and price values for binding. The constructor starts
 * with an empty CharacterItem, so the avatar reads as unowned until SetAvaterItemMsg swaps in the
 * player's record and re-raises every property. Selection goes through SelectedCommand: an owned
 * avatar is selected on the server, a collection avatar whose mission is claimable is bought, and
 * anything else opens the preview box. The mission model is fetched from the game state on first
 * use.
 */
using Gravity.DataBinding;
using Gravity.DontDance;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class AvatarItemModel : BindableObject, IItemModel
{
    /// <summary>
    /// Static definition of the character from the game data set, fixed for the life of this model.
    /// </summary>
    CharacterItemData nestCharacterData;

    /// <summary>
    /// The player-side record, replaced by SetAvaterItemMsg; an empty ItemID here means the avatar
    /// is not owned.
    /// </summary>
    CharacterItem nestCharacterItem;

    public CharacterItem CharacterItem
    {
        get { return nestCharacterItem; }
    }
    public CharacterItemData CharacterData
    {
        get { return nestCharacterData; }
    }
    AvatarMissionItemModel avatarMission;

    /// <summary>
    /// Looked up by the character's MissionID on first read and cached; a null result is not
    /// cached, so the lookup runs again on the next read.
    /// </summary>
    public AvatarMissionItemModel AvatarMission
    {
        get
        {
            if (avatarMission == null)
            {
                avatarMission = GameStateManager.Instance.GetAvatarMissionItem(nestCharacterData.MissionID);
            }
            return avatarMission;
        }
    }

    public ItemType ItemType
    {
        get { return CharacterData.ItemType; }
    }

    public string ItemIcon
    {
        get { return this.IconName; }
    }

    public string IconName
    {
        get { return nestCharacterData.IconName; }
    }

    public string AssetName
    {
        get { return nestCharacterData.AssetName; }
    }

    public CharacterUnlockType UnlockType
    {
        get { return nestCharacterData.UnlockType;}
    }

    public string GradeName
    {
        get { 
            return GameDataSet.Instance.GetCharacterGradeItemData(nestCharacterData.Grade).ItemName; 
        }
    }

    public bool IsNormalBG
    {
        get { return nestCharacterData.Grade == CharacterGrade.A; }
    }

    /// <summary>
    /// The mask shows only for an unowned avatar that unlocks through Collection and is not priced
    /// in CNY. For example, an unowned collection avatar priced in another currency gives true, and
    /// the same avatar priced in CNY gives false.
    /// </summary>
    public bool NeedLockMask 
    { 
        get 
        {
            bool needLock = UnlockType == CharacterUnlockType.Collection &&
                            CharacterData.Payment.Currency != CurrencyType.CNY;
            return !IsOwn && needLock; 
        }
    }

    public bool IsOwn
    {
        get { return !string.IsNullOrEmpty(nestCharacterItem.ItemID); }
    }

    public bool IsNewFlag
    {
        get { return nestCharacterItem.IsNewFlag; }
    }
    public Payment Paymeny
    {
        get 
        {
            return nestCharacterData.Payment;
        }
    }
    
    /// <summary>
    /// A CNY price comes from the platform as a localized store price for the product ID; any other
    /// currency fills the localized pattern with the currency icon name as argument 0 and the price
    /// as argument 1.
    /// </summary>
    public string PaymentFormat
    {
        get
        {
            if (this.Paymeny.Currency == CurrencyType.CNY)
            {
                return Gravity.Platform.ServiceProviderManager.Instance.GetLocalizedPriceString(nestCharacterData.ProductID);
            }
            else
            {
                string priceFormat = Localization.Instance.Get(10);
                string currencyIcon = PlayerCharacter.ConvertCurrenyTypeToIconName(this.Paymeny.Currency);
                return string.Format(priceFormat, currencyIcon, this.Paymeny.Price);
            }
        }
    }

    bool isNeesRefreshModel;

    public bool IsNeesRefreshModel
    {
        get { return isNeesRefreshModel; }
        set { this.SetProperty(ref isNeesRefreshModel, value, "IsNeesRefreshModel"); }
    }
    bool isEquiped;

    public bool IsEquiped
    {
        get { return isEquiped; }
        set { this.SetProperty(ref isEquiped, value, "IsEquiped"); }
    }
    bool isSelected;

    public bool IsSelected
    {
        get { return isSelected; }
        set { this.SetProperty(ref isSelected, value, "IsSelected"); }
    }
    int clickCount = 0;

    public int ClickCount
    {
        get { return clickCount; }
        set { this.SetProperty(ref clickCount, value, "ClickCount"); }
    }

    /// <summary>
    /// Gives 1 only when this avatar's ItemID equals the main menu's newPlayerAvatarID, and 0
    /// otherwise, including before InstanceManager exists.
    /// </summary>
    public int ExtraValue
    {
        get 
        {
            if(InstanceManager.Instance == null)
            {
                return 0;
            }
            if(this.nestCharacterData.ItemID == InstanceManager.Instance.mainMenu.newPlayerAvatarID)
            {
                return 1;
            }
            return 0;
        }
    }

    ICommand selectedCommand;

    public ICommand SelectedCommand
    {
        get { return selectedCommand; }
        set { this.SetProperty(ref selectedCommand, value, "SelectedCommand"); }
    }

    /// <summary>
    /// Subscribes to the player's message so that currency changes reach this cell's bindings.
    /// </summary>
    public AvatarItemModel(CharacterItemData characterData)
    {
        nestCharacterData = characterData;
        nestCharacterItem = new CharacterItem();
        selectedCommand = new RelayCommand(SelectedAvatarItem);
        PlayerCharacter.Instance.PlayerMsg.PropertyChanged += OnPlayerMsgPropertyChanged;
    }
    /// <summary>
    /// A null record is ignored and the previous one kept; otherwise the new record's changes are
    /// followed and every property is raised, since ownership and flags may all differ.
    /// </summary>
    public void SetAvaterItemMsg (CharacterItem msg)
    {
        if (msg == null) return;
        nestCharacterItem = msg;
        nestCharacterItem.PropertyChanged += OnCharacterItemPropertyChanged;
        this.NotifyAllPropertiesChanged();
    }

    void OnCharacterItemPropertyChanged(object sender, string propertyName)
    {
        if (propertyName == "IsNewFlag")
        {
            this.NotifyPropertyChanged("IsNewFlag");
        }
    }

    /// <summary>
    /// Only Diamond is forwarded, raised under the name CanClaim; every other property name is
    /// ignored.
    /// </summary>
    void OnPlayerMsgPropertyChanged(object sender, string propertyName)
    {
        switch (propertyName)
        {
            case "Diamond":
                this.NotifyPropertyChanged("CanClaim");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The equipped check comes first, so tapping the avatar already worn does nothing; an owned
    /// avatar bumps ClickCount before the server selection call.
    /// </summary>
    void SelectedAvatarItem()
    {
        if(IsEquiped)
        {
            return;
        }
        if (IsOwn)
        {
            ClickCount++;
            ClientService.Instance.ServerService.SelectCharacter(CharacterData.ItemType, CharacterData.ItemID);
        }
        else
        {
            // Buying needs a collection unlock and a claimable mission; AvatarMission can be null,
            // so it is checked before CanClaim is read.
            if (UnlockType == CharacterUnlockType.Collection
                && AvatarMission != null && AvatarMission.CanClaim)
            {
                ClientService.Instance.ServerService.BuyItem(CharacterData.ItemType, CharacterData.ItemID, false);
            }
            else
            {
                InstanceManager.Instance.preview.OpenPreviewMessageBox(this);
            }
        }
    }
}
