/*
 * Binds the daily-missions message box to GameStateManager's mission models, copied once at Start.
 * The close command shuts "DailyMissionMessagebox". A successful claim reply plays the reward-fly
 * effect on GameStateManager's selected mission model.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Gravity.DataBinding;
using Gravity.DontDance;

public class DailyMissionViewModel : BindableMonoBehaviour
{
    private const string BindingName = "DailyMissionViewModel";

    private ObservableList<DailyMissionsItemModel> dailyMissionsItemList;
    public ObservableList<DailyMissionsItemModel> DailyMissionsItemList
    {
        get { return dailyMissionsItemList; }
        set { SetProperty(ref dailyMissionsItemList, value, "DailyMissionsItemList"); }
    }

    public ICommand CloseCommand { get; private set; }

    private void Start()
    {
        CloseCommand = new RelayCommand(() => MessageBoxManager.Instance.Close("DailyMissionMessagebox", true));

        dailyMissionsItemList = new ObservableList<DailyMissionsItemModel>();
        // A one-time snapshot: models added to GameStateManager's list later do not appear here.
        dailyMissionsItemList.AddRange(GameStateManager.Instance.DailyMissionsItemModelList);
        BindUtility.AddSource(this, BindingName);

        ClientService.Instance.ReplyClaimDailyMissionEvent += OnReplyClaimDailyMissionEvent;
    }

    private void OnDestroy()
    {
        if (ClientService.Instance != null)
        {
            // Guarded because ClientService may already be gone when this object is destroyed, for
            // example during teardown.
            ClientService.Instance.ReplyClaimDailyMissionEvent -= OnReplyClaimDailyMissionEvent;
        }
        BindUtility.RemoveSource(this);
    }

    private void OnReplyClaimDailyMissionEvent(MissionResult result)
    {
        if (result == MissionResult.Success)
        {
            // The reply carries no mission, so GameStateManager's selection is assumed to be the
            // one that was claimed.
            GameStateManager.Instance.SelectedDailyMissionItemModel.ClaimRewardFlyItem();
        }
    }
}
