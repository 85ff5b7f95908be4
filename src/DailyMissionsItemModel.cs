/*
 * Presents one daily mission row by joining the player's MissionMessage with its DailyMissionData
 * and the KPI config for the mission type, and by building reward models from the mission's reward
 * list. State and CurrentValue changes on the message are relayed as notifications for the flags
 * and progress derived from them. The first reward drives the row's icon, count, detail popup and
 * fly animation. CompareTo orders rows so that finished but unclaimed missions come first,
 * unfinished ones next and claimed ones last.
 */
using Gravity.DataBinding;
using Gravity.DontDance;
using Gravity;
using UnityEngine;
using System;
using System.Linq;

public class DailyMissionsItemModel : BindableObject, IMissionItemModel, IComparable
{
    /// <summary>
    /// Looked up in the constructor by the daily mission's Type.
    /// </summary>
    KPIConfig nestKPIConfig;

    public KPIConfig NestKPIConfig
    {
        get { return nestKPIConfig; }
    }
    DailyMissionData nestDailyMissionData;

    public DailyMissionData NestDailyMissionData
    {
        get { return nestDailyMissionData; }
    }
    MissionMessage nestMissionMsg;

    public MissionMessage NestMissionMsg
    {
        get { return nestMissionMsg; }
    }

    public string ItemDesc
    {
        get { return nestDailyMissionData.Description; }
    }
    public long ItemValue
    {
        get { return nestDailyMissionData.TargetValue; }
    }
    public int ActivityScore
    {
        get { return nestDailyMissionData.ActivityScore; }
    }
    /// <summary>
    /// The current value is capped at the target, so 7 of 5 shows 5/5.
    /// </summary>
    public string CurrentProgressFormatDesc
    {
        get { return string.Format("{0}/{1}", Mathf.Min(this.ItemCurrentValue, this.ItemValue), this.ItemValue); }
    }

    /// <summary>
    /// A value of zero or below gives 0.001 so the bar keeps a sliver; otherwise it is the raw
    /// ratio, so 3 of 4 gives 0.75, and values past the target are not clamped.
    /// </summary>
    public float Progress
    {
        get { 
            if (ItemCurrentValue <= 0)
            {
                return 0.001f;
            }
            return ItemCurrentValue * 1.0f / ItemValue;
        }
    }
    public long ItemCurrentValue
    {
        get { return nestMissionMsg.CurrentValue; }
    }
    /// <summary>
    /// The first entry of awardList, or null when the mission has no rewards.
    /// </summary>
    RewardItemModel rewardItemModel;

    public string RewardIconName
    {
        get { return rewardItemModel == null ? null : rewardItemModel.IconName; }
    }

    public int RewardCount
    {
        get { return rewardItemModel == null ? 0 : rewardItemModel.Count; }
    }

    /// <summary>
    /// Any state but Uncompleted counts as done, including claimed; IsGetAward narrows this to Claimed
    /// only.
    /// </summary>
    public bool IsDone
    {
        get { return nestMissionMsg.State != MissionState.Uncompleted; }
    }

    public bool IsGetAward
    {
        get { return nestMissionMsg.State == MissionState.Claimed; }
    }

    public string GotoMenuName
    {
        get { return ""; }
    }
    ObservableList<RewardItemModel> awardList;

    public ObservableList<RewardItemModel> AwardList
    {
        get { return awardList; }
        set { this.SetProperty(ref awardList, value, "AwardList"); }
    }
    ICommand goToTaskMenu;

    public ICommand GoToTaskMenu
    {
        get { return goToTaskMenu; }
        set { this.SetProperty(ref goToTaskMenu, value, "GoToTaskMenu"); }
    }
    ICommand getAwardCommand;

    public ICommand GetAwardCommand
    {
        get { return getAwardCommand; }
        set { this.SetProperty(ref getAwardCommand, value, "GetAwardCommand"); }
    }
    ICommand showRewardDetailCommand;

    public ICommand ShowRewardDetailCommand
    {
        get { return showRewardDetailCommand; }
        set { this.SetProperty(ref showRewardDetailCommand, value, "ShowRewardDetailCommand"); }
    }

    /// <summary>
    /// A null message leaves the model empty. The lookups must run in this order, because the KPI
    /// config is found by the daily data's Type.
    /// </summary>
    public DailyMissionsItemModel(MissionMessage msg)
    {
        if (msg == null) return;
        nestMissionMsg = msg;
        nestDailyMissionData = GameDataSet.Instance.GetDailyMissionData(nestMissionMsg.MissionID);
        nestKPIConfig = GameDataSet.Instance.GetKPIConfig(nestDailyMissionData.Type);
        this.nestMissionMsg.PropertyChanged += nestMissionMsg_PropertyChanged;
        InitAwardListData();
        ShowRewardDetailCommand = new RelayCommand(ClickIconAction);
    }

    void nestMissionMsg_PropertyChanged(object sender, string propertyName)
    {
        if (propertyName == "State")
        {
            NotifyPropertyChanged("IsDone");
            NotifyPropertyChanged("IsGetAward");
        }
        else if (propertyName == "CurrentValue")
        {
            NotifyPropertyChanged("ItemCurrentValue");
            NotifyPropertyChanged("CurrentProgressFormatDesc");
            NotifyPropertyChanged("Progress");
        }
    }

    /// <summary>
    /// Builds one RewardItemModel per reward entry, in list order, and keeps the first as
    /// rewardItemModel, which stays null for an empty list.
    /// </summary>
    void InitAwardListData()
    {
        this.awardList = new ObservableList<RewardItemModel>();
        foreach (var award in nestDailyMissionData.Rewards)
        {
            var reward = new RewardItemModel();
            reward.SetRewardItemInfo(award.ItemType, award.ItemID, award.Amount);
            this.awardList.Add(reward);
        }
        rewardItemModel = awardList.FirstOrDefault();
    }

    /// <summary>
    /// Delegates to the first reward's own detail command; it does nothing when there are no rewards.
    /// </summary>
    void ClickIconAction()
    {
        if (rewardItemModel == null) return;
        rewardItemModel.ShowRewardDetailCommand.Execute();
    }

    /// <summary>
    /// Fires the first reward's FlyEvent with true; it does nothing when there are no rewards.
    /// </summary>
    public void ClaimRewardFlyItem()
    {
        if (rewardItemModel == null) return;
        rewardItemModel.FlyEvent.Invoke(true);
    }

    /// <summary>
    /// Claimed status ranks first and done status second. For example, a claimed row against a done
    /// but unclaimed row returns 1, so the claimed row sorts after it; two unclaimed rows that are
    /// both done return 0.
    /// </summary>
    public int CompareTo(object obj)
    {
        try
        {
            DailyMissionsItemModel compareItem = obj as DailyMissionsItemModel;
            if (IsGetAward && !compareItem.IsGetAward)
            {
                return 1;
            }
            else if (!IsGetAward && compareItem.IsGetAward)
            {
                return -1;
            }
            else if (IsDone && !compareItem.IsDone)
            {
                return -1;
            }
            else if (!IsDone && compareItem.IsDone)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
}
