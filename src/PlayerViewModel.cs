/*
 * Backs the player-level (ladder) panels. It exposes the current player, the next level's mission
 * text and reward amount, and a bindable list of reward items, and wires five commands to message
 * box actions. Start fills the fields, registers with BindUtility under a fixed name and
 * subscribes to the claim reply; OnDestroy undoes both. When a saved flag says a ladder reward is
 * pending, Start fills the reward list and queues its box. A claim request goes to the server, and
 * a successful reply animates the items, closes the box and clears the flag.
 */
using System.Collections;
using System.Collections.Generic;
using Gravity.DataBinding;
using Gravity.DontDance;
using UnityEngine;

public class PlayerViewModel : BindableMonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key for the pending-reward flag. OpenPendingLadderReward queues nothing while it
    /// is false, and a successful claim sets it to false.
    /// </summary>
    public const string NeedPopLadderRewardKey = "NeedPopLadderReward";

    private const string BindingName = "PlayerViewModel";
    private PlayerCharacter player;

    /// <summary>
    /// Created in Start. OpenPendingLadderReward refills it, and the claim reply walks it to fire
    /// each item's FlyEvent.
    /// </summary>
    private ObservableList<RewardItemModel> rewardItems;

    //玩家資訊
    public PlayerCharacter Player
    {
        get
        {
            return this.player;
        }
        set
        {
            // Plain assignment, so no change notification is raised, unlike RewardItems.
            this.player = value;
        }
    }

    /// <summary>
    /// 任務敘述
    /// </summary>
    public string TaskDesc
    {
        get
        {
            // Prefers the next level's text. At level 5 it returns level 6's MissionDesc when
            // level 6 is in playerLevelDictionary and its data is non-null; otherwise it returns
            // level 5's own. It dereferences player, which is only set once Start has run.
            PlayerLevelData levelData = GameDataSet.Instance.GetPlayerLevelData(this.player.PlayerMsg.PlayerLevel);
            int newLevel = this.player.PlayerMsg.PlayerLevel + 1;
            if (GameDataSet.Instance.playerLevelDictionary.ContainsKey(newLevel) == false)
                return levelData.MissionDesc;
            else
            {
                PlayerLevelData newData = GameDataSet.Instance.GetPlayerLevelData(newLevel);
                if (newData == null)
                    return levelData.MissionDesc;
                else
                    return newData.MissionDesc;
            }
        }
    }

    /// <summary>
    /// 獎勵數量
    /// </summary>
    public int RewardAmount
    {
        get
        {
            // Uses the same next-level fallback as TaskDesc but reads only the first reward's
            // Amount, so the chosen level's Rewards list must not be empty.
            PlayerLevelData levelData = GameDataSet.Instance.GetPlayerLevelData(this.player.PlayerMsg.PlayerLevel);
            int newLevel = this.player.PlayerMsg.PlayerLevel + 1;
            if (GameDataSet.Instance.playerLevelDictionary.ContainsKey(newLevel) == false)
                return levelData.Rewards[0].Amount;
            else
            {
                PlayerLevelData newData = GameDataSet.Instance.GetPlayerLevelData(newLevel);
                if (newData == null)
                    return levelData.Rewards[0].Amount;
                else
                    return newData.Rewards[0].Amount;
            }
        }
    }


    /// <summary>
    /// 任務獎勵
    /// </summary>
    public ObservableList<RewardItemModel> RewardItems
    {
        get
        {
            return this.rewardItems;
        }
        set
        {
            SetProperty(ref this.rewardItems, value);
        }
    }

    /// <summary>
    /// 打開商店命令
    /// </summary>
    public ICommand OpenShopCommand { get; private set; }

    /// <summary>
    /// 關閉命令
    /// </summary>
    public ICommand CloseCommand { get; private set; }

    /// <summary>
    /// 打開訊息命令
    /// </summary>
    public ICommand OpenInfoCommand { get; private set; }

    /// <summary>
    /// 關閉訊息命令
    /// </summary>
    public ICommand CloseInfoCommand { get; private set; }

    /// <summary>
    /// 領取任務獎勵命令
    /// </summary>
    public ICommand ClaimCommand { get; private set; }


    #region Unity functions

    private void Start()
    {
        this.player = PlayerCharacter.Instance;
        // Must exist before OpenPendingLadderReward below clears and fills it.
        this.rewardItems = new ObservableList<RewardItemModel>();
        this.OpenShopCommand = new RelayCommand(this.OpenShopMessagebox);
        this.CloseCommand = new RelayCommand(this.CloseLadderMessagebox);
        this.OpenInfoCommand = new RelayCommand(this.OpenInfoMessagebox);
        this.CloseInfoCommand = new RelayCommand(this.CloseInfoMessagebox);
        this.ClaimCommand = new RelayCommand(this.ClaimNewPlayerLevelReward);

        BindUtility.AddSource(this, BindingName);
        // Paired with the removal in OnDestroy, so a destroyed view model stops receiving replies.
        ClientService.Instance.ReplyClaimPlayerLevelRewardEvent += this.ReplyClaimPlayerLevelRewardEvent;

        // Runs last, after the commands and binding are set up, so the reward box is queued with a
        // ready list.
        this.OpenPendingLadderReward();
    }

    private void OnDestroy()
    {
        ClientService.Instance.ReplyClaimPlayerLevelRewardEvent -= this.ReplyClaimPlayerLevelRewardEvent;

        BindUtility.RemoveSource(this);
    }

    #endregion

    private void OpenInfoMessagebox()
    {
        // TaskDesc and RewardAmount are computed with no backing field, so the binding only sees
        // fresh values when they are announced here before the box opens.
        this.NotifyPropertyChanged("TaskDesc");
        this.NotifyPropertyChanged("RewardAmount");
        MessageBoxManager.Instance.Open("LadderMessagebox", new MessageBoxManager.MessageBoxArgs());
    }

    private void CloseInfoMessagebox()
    {
        MessageBoxManager.Instance.Close("LadderMessagebox");
    }

    /// <summary>
    /// 打開商店面板
    /// </summary>
    private void OpenShopMessagebox()
    {
        this.PlayButtonAudio();

        // 開啟商店面板
        MessageBoxManager.Instance.Open("ShopMessagebox", new MessageBoxManager.MessageBoxArgs());
    }

    /// <summary>
    /// 關閉面板
    /// </summary>
    private void CloseLadderMessagebox()
    {
        // Closes the reward box, not the info box that CloseInfoMessagebox handles. It is used by
        // CloseCommand and after a successful claim.
        MessageBoxManager.Instance.ClosePending("LadderRewardMessagebox");
    }

    private void OpenPendingLadderReward()
    {
        // Nothing is queued unless the saved flag is true.
        if (GameSettingViewModel.PlayerPrefsGetBool(NeedPopLadderRewardKey) == false)
            return;
        // Cleared first so that reopening does not append duplicates. Each reward in the current
        // level's Rewards list gets one model.
        this.rewardItems.Clear();
        PlayerMessage playerMsg = PlayerCharacter.Instance.PlayerMsg;
        PlayerLevelData playerLevelData = GameDataSet.Instance.GetPlayerLevelData(playerMsg.PlayerLevel);
        for (int i = 0; i < playerLevelData.Rewards.Count; i++)
        {
            this.rewardItems.Add(new RewardItemModel(playerLevelData.Rewards[i]));
        }
        // Uses PendingOpen rather than Open, matching the ClosePending call in
        // CloseLadderMessagebox.
        MessageBoxManager.Instance.PendingOpen("LadderRewardMessagebox", new MessageBoxManager.MessageBoxArgs());
    }

    private void ClaimNewPlayerLevelReward()
    {
        // Only sends the request; the result arrives later through
        // ReplyClaimPlayerLevelRewardEvent.
        ClientService.Instance.ServerService.ClaimPlayerLevelReward(PlayerCharacter.Instance.PlayerMsg.PlayerLevel);
    }

    private void ReplyClaimPlayerLevelRewardEvent(int newLevel, MissionResult result)
    {
        // On any non-Success result the box stays open and the flag stays set, so the reward is
        // queued again on the next Start.
        if (result != MissionResult.Success)
            return;

        for (int i = 0; i < rewardItems.Count; i++)
        {
            // Passes true to every item's FlyEvent before the delayed close.
            rewardItems[i].FlyEvent.Invoke(true);
        }
        StartCoroutine(DelayCloseMessagebox());

        // Once cleared, OpenPendingLadderReward skips the box until the key is set to true again.
        GameSettingViewModel.PlayerPrefsSetBool(NeedPopLadderRewardKey, false);
        return;
    }

    private IEnumerator DelayCloseMessagebox()
    {
        // The 0.2 second wait lets the fly events start before the box closes.
        yield return new WaitForRealSeconds(0.2f);
        this.CloseLadderMessagebox();
    }

    /// <summary>
    /// 播放按鈕的音效
    /// </summary>
    private void PlayButtonAudio()
    {
        if (GameAudioManager.Instance != null)
        {
        }
    }
}
