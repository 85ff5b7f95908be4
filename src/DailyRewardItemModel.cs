/*
 * Presents one day of the daily sign-in calendar by pairing a DailyRewardData entry with a
 * RewardItemModel built from its first reward. The signed, signable and current-slot flags come
 * from the player's sign-in count and last sign time. The model listens to the player's message
 * and relays SignDays changes, so Clear must be called to detach those handlers when the cell is
 * dropped. Setting FlyDone after the gold fly animation closes the daily reward message box.
 */
using Gravity.DataBinding;
using Gravity.DontDance;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Gravity;

public class DailyRewardItemModel : BindableObject
{
    private AnimatorTrigger signInEvent = new AnimatorTrigger();
    public AnimatorTrigger SignInEvent
    {
        get { return signInEvent; }
        set { this.SetProperty(ref signInEvent, value, "SignInEvent"); }
    }

    private BooleanEvent goldFlyTrigger = new BooleanEvent();
    public BooleanEvent GoldFlyTrigger
    {
        get { return goldFlyTrigger; }
        set { this.SetProperty(ref goldFlyTrigger, value, "GoldFlyTrigger"); }
    }

    DailyRewardData nestDailyRewardData;

	/// <summary>
	/// Built only when the day has at least one reward; otherwise it stays null.
	/// </summary>
	RewardItemModel nestRewardItemModel;

	public RewardItemModel NestRewardItemModel
	{
		get { return nestRewardItemModel; }
	}

	public DailyRewardData NestDailyRewardData
	{
		get { return nestDailyRewardData; }
	}

    public int Day
	{
		get { return nestDailyRewardData.Day; }
	}

	public string Title
	{
		get { return nestDailyRewardData.Title; }
	}

	public string Desc 
	{
		get { return nestDailyRewardData.Description; }
	}

	public string AwardIconBgName
	{
		get { return nestRewardItemModel == null ? null : nestRewardItemModel.IconBGName; }
	}

	public string AwardIconName
	{
		get { return nestRewardItemModel == null ? null : nestRewardItemModel.IconName; }
	}
	public string AwardName
	{
		get { return nestRewardItemModel == null ? null : nestRewardItemModel.Name; }
	}

	/// <summary>
	/// Uses only the first reward's amount, and gives 0 when the day has no rewards.
	/// </summary>
	public int AwardValue
	{
		get
		{
            if (nestDailyRewardData.Rewards.Count > 0)
            {
                return nestDailyRewardData.Rewards[0].Amount;
            }
            return 0;
        }
	}

    /// <summary>
    /// True only when the last sign time falls on another day and is earlier than now, so a last
    /// sign time in the future blocks signing even on a different day.
    /// </summary>
    public bool CanSign
    {
        get
        {
            var playerMsg = PlayerCharacter.Instance.PlayerMsg;
            var nowTime = Gravity.TimeUtility.Now();
            bool noSameDay = !TimeUtility.IsSameDay(playerMsg.LastSignTime, nowTime);
            bool lessNow = (playerMsg.LastSignTime < nowTime);
            return noSameDay && lessNow;
        }
    }

    /// <summary>
    /// A day at or below SignDays counts as signed: with SignDays 3, days 1 to 3 are signed.
    /// </summary>
    public bool IsSignIn
    {
        get
        {
            var isSignIn = nestDailyRewardData.Day <= PlayerCharacter.Instance.PlayerMsg.SignDays;
            if (NestDailyRewardData.Day == PlayerCharacter.Instance.PlayerMsg.SignDays)
            {
                SignInEvent.SetTrigger();
            }
            return isSignIn;
        }
    }

    /// <summary>
    /// The slot is current only when signing is allowed and the day comes right after the signed
    /// count; with SignDays 3, that is day 4.
    /// </summary>
    public bool IsCurrentSign
    {
        get
        {
            if (this.CanSign == false)
            {
                return false;
            }
            return nestDailyRewardData.Day - 1 == PlayerCharacter.Instance.PlayerMsg.SignDays;
        }
    }

    ICommand signCommand;

    public ICommand SignCommand
    {
        get { return signCommand; }
        set { this.SetProperty(ref signCommand, value, "SignCommand"); }
    }

    bool flyDone = false;

    public bool FlyDone
    {
        get { return flyDone; }
        // SetProperty returns true only when the value changes, so the box closes once per change
        // and not when the same value is set again.
        set { if(this.SetProperty(ref flyDone, value, "FlyDone"))
            { FlyDoneCloseMessagebox();
        } }
    }

    /// <summary>
    /// Handlers are attached only when PlayerCharacter.Instance exists, and Clear mirrors that
    /// check.
    /// </summary>
    public DailyRewardItemModel(DailyRewardData data)
	{
        nestDailyRewardData = data;
        if(data.Rewards.Count > 0)
        {
            nestRewardItemModel = new RewardItemModel();
            SetRewardDataInfo();
        }
        if (PlayerCharacter.Instance != null)
        {
            PlayerCharacter.Instance.PlayerMsg.PropertyChanged += PlayerMsg_PropertyChanged;
            PlayerCharacter.Instance.PlayerMsg.PaymentState.PropertyChanged += PaymentState_PropertyChanged;
        }
    }

	/// <summary>
	/// A LastAvatar special item shows the gacha box target reward item with this day's amount; any
	/// other special item shows the item its special item data points to; non-special rewards are
	/// shown as listed.
	/// </summary>
	void SetRewardDataInfo()
	{
		var reward = nestDailyRewardData.Rewards[0];
        if (reward.ItemType == ItemType.SpecialItem)
        {
            var specialItemData = GameDataSet.Instance.GetSpecialItemData(reward.ItemID);
            if (specialItemData != null && specialItemData.ItemCategory == SpecialItemData.Category.LastAvatar)
            {
                var targetItemMsg = BagManager.Instance.InventoryMsg.GachaboxTargetRewardItem;
                nestRewardItemModel.SetRewardItemInfo(targetItemMsg.ItemType, targetItemMsg.ItemID, reward.Amount);
                return;
            }
            nestRewardItemModel.SetRewardItemInfo(specialItemData.ItemType, specialItemData.ItemID, reward.Amount);
        }
        else
        {
            nestRewardItemModel.SetRewardItemInfo(reward.ItemType, reward.ItemID, reward.Amount);
        }
    }
	/// <summary>
	/// Detaches the same two handlers the constructor attached, so the discarded cell stops
	/// receiving player updates.
	/// </summary>
	public void Clear()
    {
        if (PlayerCharacter.Instance != null)
        {
            PlayerCharacter.Instance.PlayerMsg.PropertyChanged -= PlayerMsg_PropertyChanged;
            PlayerCharacter.Instance.PlayerMsg.PaymentState.PropertyChanged -= PaymentState_PropertyChanged;
        }
    }

    /// <summary>
    /// A SignDays change re-raises all four properties that are derived from it.
    /// </summary>
    void PlayerMsg_PropertyChanged(object sender, string propertyName)
    {
        if (propertyName == "SignDays")
        {
            NotifyPropertyChanged("CanSign");
            NotifyPropertyChanged("IsSignIn");
            NotifyPropertyChanged("IsCurrentSign");
            NotifyPropertyChanged("AwardValue");
        }
    }

    void PaymentState_PropertyChanged(object sender, string propertyName)
    {
    }

    void FlyDoneCloseMessagebox()
    {
        MessageBoxManager.Instance.Close("DailyRewardMessagebox", true);
    }
}
