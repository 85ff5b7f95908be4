/*
 * Wraps one achievement mission's static data and its player progress message as a bindable view
 * model. Target, activity score and reward come from AchievementMissionData, indexed by the
 * message's Level, while live progress and state come from the LevelMissionMessage. Once
 * SetAchievementMissionItemModelMsg attaches a message, its State, CurrentValue and Level changes
 * are relayed as notifications for the derived properties. CompareTo orders items for display.
 */
using Gravity.DataBinding;
using Gravity.DontDance;
using System;

public class AchievementMissionItemModel : BindableObject, IMissionItemModel, IComparable
{
    #region External Data
    private KPIConfig nestKPIConfig;
    private AchievementMissionData nestMissionData;
    private LevelMissionMessage nestMissionMsg;
    private RewardItemModel nestRewardItem;

    public KPIConfig NestKPIConfig
    {
        get { return nestKPIConfig; }
    }

    public AchievementMissionData NestArrestMissionData
    {
        get { return nestMissionData; }
    }

    public LevelMissionMessage NestMissionMsg
    {
        get { return nestMissionMsg; }
    }
    #endregion

    #region View Binding Object
    private ObservableList<RewardItemModel> awardList;
    public ObservableList<RewardItemModel> AwardList
    {
        get { return awardList; }
    }

    public string ItemName
    {
        get { return nestMissionData.AchievmentName; }
    }

    public string ItemDesc
    {
        // Description is a format string filled in with the current target; for example, "Clear
        // {0} tiles" at a target of 50 reads "Clear 50 tiles".
        get { return string.Format(nestMissionData.Description, ItemValue); }
    }

    public long ItemValue
    {
        get { return nestMissionData.TargetValues.GetValue(nestMissionMsg.Level); }
    }

    public int ActivityScore
    {
        get { return nestMissionData.ActivityScores.GetValue(nestMissionMsg.Level); }
    }

    public string CurrentProgressFormatDesc
    {
        // The shown count is capped at the target, so 120 progress against a target of 100 reads
        // "100/100".
        get { return $"{UnityEngine.Mathf.Min(ItemCurrentValue, ItemValue)}/{ItemValue}"; }
    }

    public float Progress
    {
        // Zero progress yields 0.001 instead of 0. Otherwise the ratio is not capped, so 120 of
        // 100 gives 1.2.
        get
        {
            if (ItemCurrentValue == 0)
                return 0.001f;
            else
                return ItemCurrentValue * 1.0f / ItemValue;
        }
    }

    public long ItemCurrentValue
    {
        get { return nestMissionMsg.CurrentValue; }
    }

    public bool IsDone
    {
        // True for any state other than Uncompleted, including Claimed.
        get { return nestMissionMsg.State != MissionState.Uncompleted; }
    }

    public bool IsGetAward
    {
        get { return nestMissionMsg.State == MissionState.Claimed; }
    }

    public string GotoMenuName
    {
        get
        {
            return "";
        }
    }

    public string RewardIconName {
        get { return nestRewardItem.IconName; }
    }

    public int RewardCount {
        get { return nestRewardItem.Count; }
    }

    private Gravity.DataBinding.ICommand goToTaskMenu;
    public Gravity.DataBinding.ICommand GoToTaskMenu
    {
        get
        {
            return goToTaskMenu;
        }

        set
        {
            SetProperty(ref goToTaskMenu, value, "GoToTaskMenu");
        }
    }

    private Gravity.DataBinding.ICommand getAwardCommand;
    public Gravity.DataBinding.ICommand GetAwardCommand
    {
        get { return getAwardCommand; }
        set
        {
            SetProperty(ref getAwardCommand, value, "GetAwardCommand");
        }
    }


    private Gravity.DataBinding.ICommand showRewardDetailCommand;
    public Gravity.DataBinding.ICommand ShowRewardDetailCommand
    {
        get
        {
            return showRewardDetailCommand;
        }

        set
        {
            SetProperty(ref showRewardDetailCommand, value, "ShowRewardDetailCommand");
        }
    }

    #endregion

    #region Class Auto Method
    /// <summary>
    /// Starts with a new, empty LevelMissionMessage so that bound properties and UpdateAwardData
    /// have a message to read before the real one is attached.
    /// </summary>
    public AchievementMissionItemModel(AchievementMissionData data)
    {
        awardList = new ObservableList<RewardItemModel>();
        nestMissionData = data;
        nestKPIConfig = GameDataSet.Instance.GetKPIConfig(nestMissionData.Type);
        nestMissionMsg = new LevelMissionMessage();
        UpdateAwardData();
    }

    /// <summary>
    /// Only attaches the message and subscribes to its changes. It raises no notification itself
    /// and does not rebuild the reward entry.
    /// </summary>
    public void SetAchievementMissionItemModelMsg(LevelMissionMessage msg)
    {
        nestMissionMsg = msg;
        nestMissionMsg.PropertyChanged += OnMissionMsgPropertyChanged;
    }

    /// <summary>
    /// CurrentValue and Level changes both affect the target or the progress text, so they raise
    /// the same five notifications; IsDone and IsGetAward depend only on State.
    /// </summary>
    private void OnMissionMsgPropertyChanged(object sender, string propertyName)
    {
        if (propertyName == "State")
        {
            NotifyPropertyChanged("IsDone");
            NotifyPropertyChanged("IsGetAward");
            return;
        }
        if (propertyName == "CurrentValue")
        {
            NotifyPropertyChanged("ItemCurrentValue");
            NotifyPropertyChanged("CurrentProgressFormatDesc");
            NotifyPropertyChanged("Progress");
            NotifyPropertyChanged("ItemDesc");
            NotifyPropertyChanged("ActivityScore");
            return;
        }
        if (propertyName == "Level")
        {
            NotifyPropertyChanged("ItemCurrentValue");
            NotifyPropertyChanged("CurrentProgressFormatDesc");
            NotifyPropertyChanged("Progress");
            NotifyPropertyChanged("ItemDesc");
            NotifyPropertyChanged("ActivityScore");
            return;
        }
    }

    public void UpdateAwardData()
    {
        awardList.Clear();
        // Clamps the level to the reward list, so a level past the end uses the last reward and a
        // negative level uses the first; with 3 rewards, level 5 uses index 2. RewardIDList must
        // hold at least one entry.
        int rewardIndex = UnityEngine.Mathf.Clamp(nestMissionMsg.Level, 0, nestMissionData.RewardIDList.Count - 1);
        Reward reward = nestMissionData.RewardIDList[rewardIndex];
        nestRewardItem = new RewardItemModel();
        nestRewardItem.SetRewardItemInfo(reward.ItemType, reward.ItemID, reward.Amount);
        awardList.Add(nestRewardItem);
        NotifyPropertyChanged("RewardIconName");
        NotifyPropertyChanged("RewardCount");
    }
    #endregion
    /// <summary>
    /// Sorts unclaimed items before claimed ones, and among items with the same claim state, done
    /// before not done. This gives the order: done but unclaimed, then in progress, then claimed.
    /// Two claimed items are both done and compare equal.
    /// </summary>
    public int CompareTo(object obj)
    {
        try
        {
            AchievementMissionItemModel other = obj as AchievementMissionItemModel;

            if (IsGetAward == true && other.IsGetAward == false)
                return 1;

            if (IsGetAward == false && other.IsGetAward == true)
                return -1;

            if (IsDone == true && other.IsDone == false)
                return -1;

            if (IsDone == false && other.IsDone == true)
                return 1;

            return 0;
        }
        catch (Exception wrongType)
        {
            // An obj that is not an AchievementMissionItemModel leaves other null, and the
            // resulting exception is rethrown as a plain Exception that keeps only the message.
            throw (new Exception(wrongType.Message));
        }
    }
}
