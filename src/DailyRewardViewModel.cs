/*
 * Drives the daily sign-in message box: six day items taken from GameDataSet's reward table plus a
 * separate seventh-day item, with claim state read live from the player's sign data. Start builds
 * the commands and list, loads the items, and registers both this object and LastDayItem as
 * binding sources. It then subscribes to the claim reply and, if a reward is claimable and the box
 * has not yet been shown in this GlobalManager session, opens it after a short delay. SignAction
 * sends the claim, and a successful reply refreshes the computed properties and starts the gold
 * fly on the signed item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using Gravity;
using Gravity.DataBinding;
using Gravity.DontDance;

public class DailyRewardViewModel : BindableMonoBehaviour
{
    private const string BindName = "DailyRewardViewModel";

    private DailyRewardItemModel lastDayItem;

    private PlayerMessage playerMsg;

    private ObservableList<DailyRewardItemModel> signInItemList;
    private DailyRewardItemModel sixthDayItem;

    public DailyRewardItemModel LastDayItem
    {
        get { return lastDayItem; }
        set { SetProperty(ref lastDayItem, value, "LastDayItem"); }
    }

    /// <summary>
    /// This and the other computed properties read PlayerMsg each time and have no backing field,
    /// so they change only when NotifyPropertyChanged is called after a claim.
    /// </summary>
    public bool SignInComplete { get { return TimeUtility.IsSameDay(TimeUtility.Now(), PlayerCharacter.Instance.PlayerMsg.LastSignTime); } }

    public ICommand CloseCommand { get; private set; }
    public ICommand SignCommand { get; private set; }

    public ObservableList<DailyRewardItemModel> SignInItemList
    {
        get { return signInItemList; }
        set { SetProperty(ref signInItemList, value, "SignInItemList"); }
    }

    public int SignDoneCount { get { return PlayerCharacter.Instance.PlayerMsg.SignDays; } }

    public bool CanGetAward
    {
        get
        {
            var msg = PlayerCharacter.Instance.PlayerMsg;
            var cur = TimeUtility.Now();
            // Both conditions must hold: the last sign was not today and lies in the past. A
            // LastSignTime later than the current time blocks the claim.
            return (!TimeUtility.IsSameDay(msg.LastSignTime, cur) && msg.LastSignTime < cur);
        }
    }

    public bool IsSeventhSign { get { return lastDayItem.IsCurrentSign; } }

    public float playAnimatorDelay = 0.5f;

    private DailyRewardItemModel selectedItemModel;

    private void Start()
    {
        Register();
        LoadData();
        playerMsg = PlayerCharacter.Instance.PlayerMsg;
        BindUtility.AddSource(this, BindName);
        // LastDayItem is registered as its own binding source, under "LastDayItem", so the
        // seventh-day widget can bind to it separately from the day list.
        BindUtility.AddSource(LastDayItem, "LastDayItem");

        RegisterService();

        GlobalManager gm = GlobalManager.Instance;

        // isPopDailyReward is set right away, not when the box opens, so it pops up at most once
        // even if this view model is created again.
        if (CanGetAward && !gm.isPopDailyReward)
        {
            StartCoroutine(DelayOpenDailyRewardMessage());
            gm.isPopDailyReward = true;
        }
    }

    private void OnDestroy()
    {
        if (ClientService.Instance != null)
        {
            ClientService.Instance.ReplyClaimDailyRewardEvent -= OnReplyClaimDailyRewardEvent;
        }

        BindUtility.RemoveSource(this);
        BindUtility.RemoveSource(LastDayItem);
    }

    private System.Collections.IEnumerator DelayOpenDailyRewardMessage()
    {
        yield return new WaitForRealSeconds(0.6f);
        // The box is skipped while a tutorial is active. The flag is already set, so it will not
        // pop up on its own later.
        if (!TutorialGuideManager.Instance.CheckTutorialEnabled())
        {
            MessageBoxManager.Instance.Open("DailyRewardMessagebox", new MessageBoxManager.MessageBoxArgs());
        }
    }

    private void Register()
    {
        // Creates the list that LoadData fills, which is why Register runs first.
        signInItemList = new ObservableList<DailyRewardItemModel>();
        CloseCommand = new RelayCommand(CloseDailyMessagebox);
        SignCommand = new RelayCommand(SignAction);
    }

    private void LoadData()
    {
        var gameDataSet = GameDataSet.Instance;

        int index = 0;

        foreach (var kv in gameDataSet.dailyRewardDataDictionary)
        {
            var item = new DailyRewardItemModel(kv.Value);
            signInItemList.Add(item);
            index++;
            // Stops after the sixth entry in the dictionary's enumeration order, so sixthDayItem
            // is the sixth one added. Day 7 is looked up below by key 7 and is not part of
            // signInItemList.
            if (index >= 6)
            {
                sixthDayItem = item;
                break;
            }
        }

        lastDayItem = new DailyRewardItemModel(gameDataSet.dailyRewardDataDictionary[7]);

        foreach (var sitem in signInItemList)
        {
            var currentItem = sitem;
            // currentItem is copied per loop pass so each command captures its own item.
            sitem.SignCommand = new RelayCommand(() => ClickSignInAction(currentItem));
        }
    }

    private void RegisterService()
    {
        ClientService service = ClientService.Instance;
        if (service == null)
        {
            return;
        }
        service.ReplyClaimDailyRewardEvent += OnReplyClaimDailyRewardEvent;
    }

    private void SignAction()
    {
        // The loop does not break, so if several items report IsCurrentSign the last one wins. If
        // none does, the selection from an earlier call is kept.
        for (int i = 0; i < signInItemList.Count; i++)
        {
            var item = signInItemList[i];
            if (item.IsCurrentSign)
            {
				selectedItemModel = item;
            }
        }
        PlayTouchAudio();
        if (ClientService.Instance != null)
        {
            ClientService.Instance.ServerService.ClaimDailyReward();
        }
    }

    private void CloseDailyMessagebox()
    {
        PlayTouchAudio();
        MessageBoxManager.Instance.Close("DailyRewardMessagebox", true);
    }

    private void OnReplyClaimDailyRewardEvent(DailyRewardResult result, RewardReplyMessage message)
    {
        if (result == DailyRewardResult.Success)
        {
            // These properties are computed from PlayerMsg, so they have to be notified by hand
            // after the server updates the sign data.
            NotifyPropertyChanged("CanGetAward");
            NotifyPropertyChanged("SignDoneCount");
            NotifyPropertyChanged("IsSeventhSign");
            NotifyPropertyChanged("SignInComplete");
            if (selectedItemModel != null)
            {
                // Starts the gold fly only on the item chosen by SignAction; nothing plays if no
                // item was selected.
                selectedItemModel.GoldFlyTrigger.Invoke(true);
            }
        }
        else if (result == DailyRewardResult.AlreadyClaimed)
        {
			ToastController.Instance.Show(Localization.Instance.Get(28));
		}
	}

    private void ClickSignInAction(DailyRewardItemModel item)
    {
    }

    private void PlayTouchAudio()
    {
        if (GameAudioManager.Instance)
            GameAudioManager.Instance.PlayTouchClip();
    }

}
