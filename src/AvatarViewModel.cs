/*
 * Gives the avatar screen its bindable state: three tab flags, three grade lists copied from
 * BagManager, and per-grade "owned/total" labels. Start fills the lists, wires the commands, loads
 * data, registers as the "AvatarViewModel" binding source, hooks the "AvatarPanel" enter and exit
 * callbacks, subscribes to select and buy replies, and opens the Avatar tab. About 0.4 real
 * seconds after load, every Collection item whose mission can be claimed is sent to the server as
 * a buy request. Each successful buy refreshes the counts and, while the avatar panel is on top,
 * selects the bought item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Gravity.DataBinding;
using Gravity.DontDance;

public class AvatarViewModel : BindableMonoBehaviour
{

    public const string DisableRedPoint = "com.telletec.DisableAvatarRedPoint";

    private const string BindingName = "AvatarViewModel";

    /// <summary>
    /// Set first by LoadData to the first avatar entry, then replaced in OnEnterPanel by
    /// BagManager's current item when that is not null.
    /// </summary>
    private AvatarItemModel currentAvaterItem;
    private bool inAvatarPanel;

    private bool enableAvatarTab;
    private bool enableTrailTab;
    private bool enableRoadTab;

    private ObservableList<AvatarGradeItemModel> avatarGradeItemList;
    private ObservableList<AvatarGradeItemModel> tailGradeItemList;
    private ObservableList<AvatarGradeItemModel> roadGradeItemList;

    /// <summary>
    /// Works as a press counter rather than a flag, so each close raises a change notification for
    /// bound views even though the value never repeats.
    /// </summary>
    private int backButton = 0;

    /// <summary>
    /// Reads currentAvaterItem directly, so it needs LoadData to have run before a binding queries
    /// it.
    /// </summary>
    public string AvatarGradeLabel { get { return currentAvaterItem.GradeName; } }

    public bool EnableAvatarTab
    {
        get { return enableAvatarTab; }
        set { SetProperty(ref enableAvatarTab, value, "EnableAvatarTab"); }
    }

    public bool EnableTrailTab
    {
        get { return enableTrailTab; }
        set { SetProperty(ref enableTrailTab, value, "EnableTrailTab"); }
    }

    public bool EnableRoadTab
    {
        get { return enableRoadTab; }
        set { SetProperty(ref enableRoadTab, value, "EnableRoadTab"); }
    }

    public ObservableList<AvatarGradeItemModel> AvatarGradeItemList
    {
        get { return avatarGradeItemList; }
        set { SetProperty(ref avatarGradeItemList, value, "AvatarGradeItemList"); }
    }

    public ObservableList<AvatarGradeItemModel> TailGradeItemList
    {
        get { return tailGradeItemList; }
        set { SetProperty(ref tailGradeItemList, value, "TailGradeItemList"); }
    }

    public ObservableList<AvatarGradeItemModel> RoadGradeItemList
    {
        get { return roadGradeItemList; }
        set { SetProperty(ref roadGradeItemList, value, "RoadGradeItemList"); }
    }

    public int BackButton
    {
        get { return backButton; }
        set { SetProperty(ref backButton, value, "BackButton"); }
    }

    public ICommand CloseCommand { get; private set; }
    public ICommand ShareCommand { get; private set; }
    public ICommand AvatarTabCommand { get; private set; }
    public ICommand TrailTabCommand { get; private set; }
    public ICommand RoadTabCommand { get; private set; }

    private void Start()
    {
        // Backing fields are filled directly, not through the properties, so no change
        // notifications are raised here. Binding picks up the values when the source is added
        // below.
        avatarGradeItemList = new ObservableList<AvatarGradeItemModel>();
        avatarGradeItemList.AddRange(BagManager.Instance.AvatarGradeItemDic.Values);

        tailGradeItemList = new ObservableList<AvatarGradeItemModel>();
        tailGradeItemList.AddRange(BagManager.Instance.TailGradeItemDic.Values);

        roadGradeItemList = new ObservableList<AvatarGradeItemModel>();
        roadGradeItemList.AddRange(BagManager.Instance.RoadGradeItemDic.Values);

        CloseCommand = new RelayCommand(CloseCurrentPanel);
        ShareCommand = new RelayCommand(ShareAvatarItem);

        AvatarTabCommand = new RelayCommand(() => ChangeTab(AvatarPanelTabType.Avatar));
        TrailTabCommand = new RelayCommand(() => ChangeTab(AvatarPanelTabType.Trail));
        RoadTabCommand = new RelayCommand(() => ChangeTab(AvatarPanelTabType.Road));

        // LoadData must run before AddSource so that AvatarGradeLabel already has a current item
        // when bindings first read it.
        LoadData();
        BindUtility.AddSource(this, BindingName);

        ScreenStates.RegisterStateEvent("AvatarPanel", OnEnterPanel, OnExitPanel);
        ClientService.Instance.ReplySelectCharacterEvent += OnReplySelectCharacterEvent;
        ClientService.Instance.ReplyBuyItemEvent += OnReplyBuyItemEvent;
        // Runs last so the tab flags are set while the binding source is live. Like any tab
        // change, it also plays the touch clip.
        ChangeTab(AvatarPanelTabType.Avatar);
    }

    private void OnDestroy()
    {
        ScreenStates.UnregisterStateEvent("AvatarPanel", OnEnterPanel, OnExitPanel);
        ClientService.Instance.ReplySelectCharacterEvent -= OnReplySelectCharacterEvent;
        ClientService.Instance.ReplyBuyItemEvent -= OnReplyBuyItemEvent;
        BindUtility.RemoveSource(this);
    }

    private void OnEnterPanel()
    {
        inAvatarPanel = true;
        var bm = BagManager.Instance;
        if (bm.CurrentAvaterItem != null)
        {
            currentAvaterItem = bm.CurrentAvaterItem;
        }
        // If BagManager has no current item, the entry chosen in LoadData is kept and marked
        // equipped instead.
        currentAvaterItem.IsEquiped = true;
        // Recounted on every entry, since ownership may have changed while the panel was hidden.
        CalculateOwnAmount();
    }

    private void OnExitPanel()
    {
        inAvatarPanel = false;
    }

    private void CloseCurrentPanel()
    {
        // Incremented before the state is popped, so bound views see the press while the panel is
        // still the top state.
        BackButton++;
        PlayButtonAudio();
        ScreenManagerEx.Instance.PopState();
    }

    private void ChangeTab(AvatarPanelTabType tab)
    {
        // Exactly one of the three flags ends up true. Each setter raises its own notification
        // only when the value actually changes.
        EnableAvatarTab = tab == AvatarPanelTabType.Avatar;
        EnableTrailTab = tab == AvatarPanelTabType.Trail;
        EnableRoadTab = tab == AvatarPanelTabType.Road;
        PlayButtonAudio();
    }

    private void ShareAvatarItem()
    {
    }

    private void LoadData()
    {
        var bm = BagManager.Instance;
        // Requires AvaterItemList to have at least one entry; the first one is the default current
        // item until OnEnterPanel runs.
        currentAvaterItem = bm.AvaterItemList[0];

        List<AvatarItemModel> itemModelList = new List<AvatarItemModel>();

        // The same filter is applied to avatars, trails and roads: Collection unlock type, a
        // mission present, and that mission claimable. Items from all three lists go into a single
        // batch.
        foreach (var item in bm.AvaterItemList)
        {
            if (item.UnlockType == Gravity.DontDance.CharacterUnlockType.Collection && item.AvatarMission != null && item.AvatarMission.CanClaim)
            {
                itemModelList.Add(item);
            }
        }

        foreach (var item in bm.TailItemList)
        {
            if (item.UnlockType == Gravity.DontDance.CharacterUnlockType.Collection && item.AvatarMission != null && item.AvatarMission.CanClaim)
            {
                itemModelList.Add(item);
            }
        }

        foreach (var item in bm.RoadItemList)
        {
            if (item.UnlockType == Gravity.DontDance.CharacterUnlockType.Collection && item.AvatarMission != null && item.AvatarMission.CanClaim)
            {
                itemModelList.Add(item);
            }
        }
        // The claim runs after a 0.4 s real-time delay instead of right away. ClaimItemModel then
        // checks each item again before sending anything.
        StartCoroutine(DelayExceClaimItemModel(ClaimItemModel, itemModelList));
    }

    private void CalculateOwnAmount()
    {
        foreach (var gradeItemList in new[] { avatarGradeItemList, tailGradeItemList, roadGradeItemList })
        {
            // For example, a grade with 5 items of which 3 have IsOwn set gets CollectAmount
            // "3/5". An empty grade gets "0/0".
            for (int i = 0; i < gradeItemList.Count; i++)
            {
                var gradeItem = gradeItemList[i];

                var count = 0;
                foreach (var avatarItem in gradeItem.AvatarItemList)
                {
                    if (avatarItem.IsOwn) count++;
                }
                gradeItem.CollectAmount = string.Format("{0}/{1}", count, gradeItem.AvatarItemList.Count);
            }
        }
    }

    private void OnReplySelectCharacterEvent(SelectionResult result, ItemType itemType, string itemID)
    {
        if (result != SelectionResult.Success)
        {
            return;
        }
        else
        {
            if (itemType == ItemType.Road ||
                itemType == ItemType.Character)
            {
                
            }
        }
    }

    private void OnReplyBuyItemEvent(InventoryResult result, ItemType itemType, string itemID)
    {
        if (result == InventoryResult.Success)
        {
            CalculateOwnAmount();
            // The server is asked to select the bought item only when "AvatarPanel" is the top
            // screen state. Purchases made from other screens only refresh the counts.
            if ( ScreenManagerEx.Instance.GetPeekStateName() == "AvatarPanel")
            ClientService.Instance.ServerService.SelectCharacter(itemType, itemID);
        }
    }

    private void ClaimItemModel(List<AvatarItemModel> itemModelList)
    {
        // A null or empty batch is ignored, which is the usual case when nothing was claimable at
        // load time.
        if (itemModelList == null || itemModelList.Count < 1)
        {
            return;
        }

        foreach (var item in itemModelList)
        {
            // The condition is checked again because the item's mission state may have changed
            // during the delay. Each item that still qualifies sends its own BuyItem request, with
            // false as the third argument.
            if (item.UnlockType == Gravity.DontDance.CharacterUnlockType.Collection && item.AvatarMission != null && item.AvatarMission.CanClaim)
            {
                Gravity.DontDance.ClientService.Instance.ServerService.BuyItem(item.CharacterData.ItemType, item.CharacterData.ItemID, false);
            }
        }
    }

    private IEnumerator DelayExceClaimItemModel(Action<List<AvatarItemModel>> callback, List<AvatarItemModel> itemModelList)
    {
        // WaitForRealSeconds is used here rather than scaled game time for the delay.
        yield return new WaitForRealSeconds(0.4f);
        if (callback != null)
        {
            callback(itemModelList);
        }
    }

    private void PlayButtonAudio()
    {
        if (GameAudioManager.Instance)
            GameAudioManager.Instance.PlayTouchClip();
    }


}
