/*
 * Presents one avatar unlock mission by pairing the player's MissionMessage with its static
 * AvatarMissionData and turning them into progress text, a fill ratio and done and claimable
 * flags. Changes to CurrentValue and State on the message are relayed as notifications for the
 * properties derived from them.
 */
using Gravity.DataBinding;
using Gravity.DontDance;
using Gravity;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class AvatarMissionItemModel : Gravity.DataBinding.BindableObject
{
    AvatarMissionData nestData;
    MissionMessage nestMissionMsg;

    public int ItemID
    {
        get { return nestMissionMsg.MissionID; }
    }

    public string ItemDesc
    {
        get { return nestData.Description; }
    }

    public int ItemValue
    {
        get { return nestData.TargetValue; }
    }

    /// <summary>
    /// Once done, the text reads display target over display target whatever the value; otherwise
    /// the current value is capped at the target. For example, current 12 with target 10 and not
    /// done shows 10 over the display target.
    /// </summary>
    public string CurrentProgressFormatDesc
    {
        get
        {
            if (this.IsDone)
            {
                return string.Format("{0}/{1}", nestData.DisPlayTargetValue, nestData.DisPlayTargetValue);
            }
            return string.Format("{0}/{1}", Mathf.Min(this.ItemCurrentValue, this.ItemValue), nestData.DisPlayTargetValue);
        }
    }

    /// <summary>
    /// A zero value gives 0.0001 rather than 0, so the bar keeps a sliver; other values are not
    /// clamped, so 15 of 10 gives 1.5.
    /// </summary>
    public float Progress
    {
        get
        {
            if (nestMissionMsg.CurrentValue == 0)
            {
                return 0.0001f;
            }
            return nestMissionMsg.CurrentValue * 1.0f / ItemValue;
        }
    }

    public int ItemCurrentValue
    {
        get { return nestMissionMsg.CurrentValue; }
    }

    public bool IsDone
    {
        // Any state but Uncompleted counts as done, so this covers both completed and claimed missions.
        get { return nestMissionMsg.State != MissionState.Uncompleted; }
    }

    public bool CanClaim
    {
        get
        {
            return nestMissionMsg.State == MissionState.Completed;
        }
    }

    public AvatarMissionItemModel(MissionMessage msg)
    {
        // A null message leaves both fields unset and no handler attached.
        if (msg == null) return;
        nestMissionMsg = msg;
        nestData = GameDataSet.Instance.GetAvatarMissionData(nestMissionMsg.MissionID);
        this.nestMissionMsg.PropertyChanged += OnMissionMsgPropertyChanged;
    }

    void OnMissionMsgPropertyChanged(object sender, string propertyName)
    {
        if (propertyName == "CurrentValue")
        {
            NotifyPropertyChanged("Progress");
            NotifyPropertyChanged("CurrentProgressFormatDesc");
        }
        else if (propertyName == "State")
        {
            NotifyPropertyChanged("IsDone");
            NotifyPropertyChanged("CanClaim");
            NotifyPropertyChanged("CurrentProgressFormatDesc");
        }
    }
}
