/*
 * Bindable view model for one reward entry: currency, character, trail, road, package, fragment or
 * special item. SetRewardItemBaseInfo fills the icon, name, descriptions and count from the
 * GameDataSet table that matches the item type, while the copy overload takes them from another
 * model. Several of these writes go straight to fields and raise no change notice;
 * ForceRefreshItemInfo re-announces every property after such writes. Count keeps IsShowCount and
 * CollectCount in step, and ItemCount reads how much of the item the player currently holds.
 */
using UnityEngine;
using Gravity.DataBinding;
using Gravity.DontDance;

public class RewardItemModel : BindableObject, IItemModel
{
	#region Field
	private ItemType itemType;
	private string itemID = null;
	private string frameName = null;
	private string iconName = null;
	private string iconBGName = null;
	private string name = null;
	private string nameFormat = null;
	private string desc = null;
	private string levelDesc = null;
	private string bagDesc = null;
	private string collectCount = null;
	private bool  canUseDetailCommand = false;
	private bool  canUseGlowBg = false;
	private bool  isGetReward = false;
    private bool  isExtraGive = false;
    private bool  enableSpringAnimation = false;
	private bool  isShowCount = false;
	private bool  isSGrade = false;
    private string fxName = null;
    /// <summary>
    /// These are created when the model is created, so the getters return an object before any
    /// setter runs.
    /// </summary>
    private BooleanEvent isScaleAnimate = new BooleanEvent();
    private BooleanEvent flyEvent = new BooleanEvent();

    private int count = 0;
    private int preOwnItemCount = 0;

	private ICommand flyFinishCommand = null;				// Fly Effect Finish Command
	private ICommand showRewardDetailCommand = null;
	#endregion

	#region Property

	public ItemType ItemType {
		get { return itemType; }
	}
	public string ItemID {
		get { return itemID; }
		set { itemID = value; }
	}
	public string AssetName {
		get { return ""; }
	}
	public string ItemIcon {
		get { return iconName; }
	}
	public string GradeName {
		get { return ""; }
	}

	public string FrameName {
		get { return frameName; }
		set { SetProperty(ref frameName, value, "FrameName"); }
	}

	public string IconName {
		get { return iconName; }
		set { SetProperty(ref iconName, value, "IconName"); }
	}

	public string IconBGName {
		get { return iconBGName; }
		set { SetProperty(ref iconBGName, value, "IconBGName"); }
	}

	public string Name {
		get { return name; }
		set { SetProperty(ref name, value, "Name"); }
	}

	public string NameFormat {
		get { return nameFormat; }
		set { SetProperty(ref nameFormat, value, "NameFormat"); }
	}

	public string Desc {
		get { return desc; }
		set { SetProperty(ref desc, value, "Desc"); }
	}

	public string LevelDesc {
		get { return levelDesc; }
		set { SetProperty(ref levelDesc, value, "LevelDesc"); }
	}

	public string BagDesc {
		get { return bagDesc; }
		set { SetProperty(ref bagDesc, value, "BagDesc"); }
	}

	public string CollectCount {
		get { return collectCount; }
		set { SetProperty(ref collectCount, value, "CollectCount"); }
	}

	public bool CanUseDetailCommand {
		get { return canUseDetailCommand; }
		set { SetProperty(ref canUseDetailCommand, value, "CanUseDetailCommand"); }
	}

	public bool CanUseGlowBg {
		get { return canUseGlowBg; }
		set { SetProperty(ref canUseGlowBg, value, "CanUseGlowBg"); }
	}

	public bool IsGetReward {
		get { return isGetReward; }
		set { SetProperty(ref isGetReward, value, "IsGetReward"); }
	}

    public bool IsExtraGive {
		get { return isExtraGive; }
		set { SetProperty(ref isExtraGive, value, "IsExtraGive"); }
	}

	public BooleanEvent IsScaleAnimate {
		get { return isScaleAnimate; }
		set { SetProperty(ref isScaleAnimate, value, "IsScaleAnimate"); }
	}

    public bool EnableSpringAnimation {
        get { return enableSpringAnimation; }
        set { SetProperty(ref enableSpringAnimation, value, "EnableSpringAnimation"); }
    }

	public bool IsShowCount {
		get { return isShowCount; }
		set { SetProperty(ref isShowCount, value, "IsShowCount"); }
	}

	public bool IsSGrade {
		get { return isSGrade; }
		set { SetProperty(ref isSGrade, value, "IsSGrade"); }
	}

    public string FxName {
        get { return fxName; }
        set { SetProperty(ref fxName, value, "FxName"); }
    }

    public BooleanEvent FlyEvent {
        get { return flyEvent; }
        set { SetProperty(ref flyEvent, value, "FlyEvent"); }
    }

    public int Count {
        get { return count; }
        set {
            // IsShowCount and CollectCount update only when SetProperty reports a change. For
            // example, Count = 5 on a fresh model sets IsShowCount to true and CollectCount to
            // "5", while assigning 0 to a fresh model leaves CollectCount null, because 0 is
            // already stored.
            if (SetProperty(ref count, value, "Count")) {
                IsShowCount = count != 0;
                CollectCount = count.ToString();
            }
        }
    }

    public int PreOwnItemCount {
        get { return preOwnItemCount; }
        set {
                SetProperty(ref preOwnItemCount, value, "PreOwnItemCount");
        }
    }

    public int OwnItemCount {
        // Computed on every read, so it reflects the player's holdings at that moment and raises
        // no change notice of its own.
        get { return ItemCount(); }
    }

    public string FormatNameCount {
        // Reads the name and count fields directly; for example, name "Gem" with count 3 gives
        // "Gemx3".
        get { return string.Format("{0}x{1}", name, count); }
    } 

    public ICommand FlyFinishCommand {
		get { return flyFinishCommand; }
		set { SetProperty(ref flyFinishCommand, value, "FlyFinishCommand"); }
	}

	public ICommand ShowRewardDetailCommand {
		get { return showRewardDetailCommand; }
		set { SetProperty(ref showRewardDetailCommand, value, "ShowRewardDetailCommand"); }
	}

	#endregion
	#region Constructor
	/// <summary>
	/// The parameterless form leaves ShowRewardDetailCommand null until one of the
	/// SetRewardItemInfo overloads runs.
	/// </summary>
	public RewardItemModel() {
		
	}

	/// <summary>
	/// Sets only the icon and the count, through the notifying setters; itemType keeps its default
	/// value and ItemID stays null.
	/// </summary>
	public RewardItemModel(string iconName, int count) {
		IconName = iconName;
		Count = count;
		ShowRewardDetailCommand = new RelayCommand(ClickIconAction, null);
	}

	/// <summary>
	/// Same as the constructor above, but also records the item ID.
	/// </summary>
	public RewardItemModel(string id, string icoName, int count) {
		ItemID = id;
        IconName = icoName;
		Count = count;
		ShowRewardDetailCommand = new RelayCommand(ClickIconAction, null);
	}

    /// <summary>
    /// Resolves the display data from GameDataSet through SetRewardItemInfo, which also creates
    /// ShowRewardDetailCommand.
    /// </summary>
    public RewardItemModel(Reward data) {
        SetRewardItemInfo(data.ItemType, data.ItemID, data.Amount);
    }

	/// <summary>
	/// Only a currency item whose CurrencyType is Diamond reports a nonzero count, taken from
	/// PlayerCharacter.Diamond cast to int. Every other currency, a missing currency entry, and
	/// every other item type return 0.
	/// </summary>
	public int ItemCount()
    {
        var ownCount = 0;
        switch (ItemType)
        {
            case ItemType.Currency:
                var currencyItemData = GameDataSet.Instance.GetCurrencyItemData(ItemID);
                if (currencyItemData != null)
                {
                    CurrencyType type = currencyItemData.CurrencyType;
                    var player = PlayerCharacter.Instance;
                    if (type == CurrencyType.Diamond)
                    {
                        ownCount = (int)player.Diamond;
                    }
                    else
                    {
                        ownCount = 0;
                    }
                }
                break;

            case ItemType.Character:
                break;
            case ItemType.Package:
                break;
        }
        return ownCount;
    }


	private void ClickIconAction() {
		
	}
	#endregion
	#region Function
	/// <summary>
	/// Copies the identity and display fields from another model. Only IconName and
	/// ShowRewardDetailCommand go through notifying setters, so bound views see the other copied
	/// values, including count, only after ForceRefreshItemInfo; count is copied without updating
	/// IsShowCount. bagDesc, nameFormat, fxName and every flag except canUseDetailCommand are not
	/// copied.
	/// </summary>
	public void SetRewardItemInfo(RewardItemModel other) {
		itemType	= other.itemType;
		itemID		= other.itemID;

		IconName	= other.IconName;
		iconBGName	= other.iconBGName;
		name		= other.name;
		desc		= other.desc;
		levelDesc	= other.levelDesc;
		
		collectCount		 = other.collectCount;
		canUseDetailCommand	 = other.canUseDetailCommand;
		count				 = other.count;
		frameName 			 = other.frameName;
        ShowRewardDetailCommand = new RelayCommand(ClickIconAction, null);
	}

    /// <summary>
    /// Creates the detail command first, then loads the display data. The Reward constructor and
    /// GamePackageItemModel both fill models through this overload.
    /// </summary>
    public void SetRewardItemInfo(ItemType itemType, string itemID, int amount) {
        ShowRewardDetailCommand = new RelayCommand(ClickIconAction, null);
        SetRewardItemBaseInfo(itemType, itemID, amount);
    }

    /// <summary>
    /// For currency rewards, replaces Count with the table amount plus the amount of the currency
    /// entry that Extra names, if any. For example, Amount 100 with an Extra entry of 20 gives
    /// Count 120 and CollectCount "120". Other item types are left unchanged.
    /// </summary>
    public void RewardItemIdentify() {
        if (itemType == ItemType.Currency) {
            var data = GameDataSet.Instance.GetCurrencyItemData(itemID);
            Count = data.Amount;
            if (string.IsNullOrEmpty(data.Extra)) {
                return;
            }
            // If Extra names no matching entry, Count stays at the base amount.
            var extraData = GameDataSet.Instance.GetCurrencyItemData(data.Extra);
            if (extraData != null) {
                Count += extraData.Amount;   
            }
        }
    }
	#endregion

    #region Database Sourced
    /// <summary>
    /// Sets itemType and itemID without notification, then looks up the table entry for that type.
    /// IconName and Count use the notifying setters, while name, desc, bagDesc and iconBGName are
    /// written to the fields directly. An unknown type logs a warning and leaves the display fields
    /// as they were.
    /// </summary>
    public void SetRewardItemBaseInfo(ItemType itemType, string itemID, int amount) {
        var gameDB = GameDataSet.Instance;
        this.itemType = itemType;
        this.itemID = itemID;
        switch (itemType)
        {
            case ItemType.Currency:
                var currencyData = gameDB.GetCurrencyItemData(itemID);
                IconName = currencyData.IconName;
                iconBGName = "";
                name = currencyData.Name;
                Count = amount;
                desc = currencyData.Description;
                bagDesc = currencyData.Description;
                break;

            case ItemType.Character:
                var characterData = gameDB.GetCharacterItemData(itemID);
                IconName = characterData.IconName;
                iconBGName = "";
                name = characterData.Name;
                Count = amount;
                // Character, trail and road entries supply no description, so both description
                // fields are cleared.
                desc = "";
                bagDesc = "";
                break;

            case ItemType.Trail:
                var trailData = gameDB.GetTailItemData(itemID);
                IconName = trailData.IconName;
                iconBGName = "";
                name = trailData.Name;
                Count = amount;
                desc = "";
                bagDesc = "";
                break;

            case ItemType.Road:
                var roadData = gameDB.GetRoadItemData(itemID);
                IconName = roadData.IconName;
                iconBGName = "";
                name = roadData.Name;
                Count = amount;
                desc = "";
                bagDesc = "";
                break;

            case ItemType.Package:
                var packageData = gameDB.GetPackageItemData(itemID);
                IconName = packageData.IconName;
                iconBGName = "";
                name = packageData.Name;
                Count =  amount;
                desc = packageData.Description;
                bagDesc = packageData.Description;
                break;

            case ItemType.Fragment:
                var fragmentData = gameDB.GetFragmentItemData(itemID);
                IconName = fragmentData.IconName;
                iconBGName = "";
                name = fragmentData.Name;
                Count =  amount;
                desc = fragmentData.Description;
                bagDesc = fragmentData.Description;
                break;

            case ItemType.SpecialItem:
                var specialData = gameDB.GetSpecialItemData(itemID);
                IconName = specialData.IconName;
                iconBGName = "";
                name = specialData.Name;
                desc = specialData.Description;
                // In this switch, special items are the only type with a separate bag description.
                bagDesc = specialData.BagDescription;
                Count = amount;
                break;

            default:
                Debug.LogWarning("Invalid ItemType.");
                break;
        }
    }
    #endregion

    public void ForceRefreshItemInfo() {
        // Re-announces all properties, so bindings pick up the field-only writes made by
        // SetRewardItemInfo and SetRewardItemBaseInfo.
        NotifyAllPropertiesChanged();
    }
}
