/*
 * Builds client-side models for levels, chapters, clue pages, advertisement slots and missions
 * from the static GameDataSet tables, then keeps them in step with state the server pushes.
 * CreateInstance creates the StateMessage, subscribes to its collection events and to
 * ClientService's push event, and then runs the init methods. Each pushed buffer is deserialized
 * into that StateMessage, and its collection events flow into the handlers here. Those handlers
 * find the matching model by key and apply the new state. The init methods read
 * stateMsg.LevelStates and stateMsg.AvatarMissions, so stateMsg must exist before they run.
 */
using System.Collections.Generic;
using Gravity.DataBinding;
using Gravity.DontDance;
using Lidgren.Network;
using UnityEngine;

public class GameStateManager
{
    #region Advertisement
    /// <summary> 活动广告牌数据 </summary>
    private Dictionary<string, AdvertisementItemModel> adItemModelDic;
    public Dictionary<string, AdvertisementItemModel> AdItemModelDic { get { return adItemModelDic; } }
    private void InitAdvertisementData()
    {
        GameDataSet gameDataSet = GameDataSet.Instance;

        adItemModelDic = new Dictionary<string, AdvertisementItemModel>();
        // Dictionary.Add throws ArgumentException if two category entries share an ItemID.
        foreach (var item in gameDataSet.advertisementItemCategoryDictionary.Values)
        {
            adItemModelDic.Add(item.ItemID, new AdvertisementItemModel(item.ItemID));
        }
    }

    /// <summary>
    /// Applies pushed advertisement states to the models built at init, matching on the pair's key,
    /// which is the item ID.
    /// </summary>
    private void OnAdItemStatesCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                AdvertisementItemModel addModel = null;
                foreach (KeyValuePair<string, AdvertisementItemState> addItem in args.NewItems)
                {
                    // A state whose item ID has no model from the static table is ignored.
                    if (adItemModelDic.TryGetValue(addItem.Key, out addModel))
                    {
                        addModel.SetItemState(addItem.Value);
                    }
                }
                break;
            case NotifyCollectionChangedAction.Remove:
                break;
            case NotifyCollectionChangedAction.Replace:
                break;
            case NotifyCollectionChangedAction.Move:
                break;
            case NotifyCollectionChangedAction.Reset:
                break;
            default:
                break;
        }
    }
    /// <summary>
	/// 根据类型获取广告牌数据
	/// </summary>
    public AdvertisementItemModel GetAdvertisementItemModel(AdCategory catetory)
    {
        AdvertisementItemModel model = null;
        AdItemModelDic.TryGetValue(GameDataSet.Instance.GetAdvertisementItemData(catetory).ItemID, out model);
        return model;
    }
    #endregion Advertisement

    #region Singleton
    public GameStateManager()
    {
    }
    /// <summary>
    /// The static readonly field in a nested class is created on the first read of Instance, and
    /// CLR type initialization runs it once even across threads.
    /// </summary>
    private class Nested
    {
        internal static readonly GameStateManager instance = new GameStateManager();
    }

    public static GameStateManager Instance
    {
        get
        {
            return Nested.instance;
        }
    }
    #endregion
    /// <summary> 服务器推送状态的统一处理类 </summary>
    private StateMessage stateMsg;
    public StateMessage StateMsg { get { return stateMsg; } }

    #region Singleton
    /// <summary>
    /// 初始化
    /// </summary>
    public void CreateInstance()
    {
        // stateMsg has to be assigned before the init calls below, because InitLevelNodeData and
        // InitClientMissionData read its collections.
        stateMsg = new StateMessage();
        stateMsg.PropertyChanged += StateMsg_PropertyChanged;
        stateMsg.LevelStates.CollectionChanged += OnLevelStatesCollectionChanged;
        stateMsg.LevelChapterStates.CollectionChanged += OnLevelChapterStatesCollectionChanged;
        stateMsg.AdItemStates.CollectionChanged += OnAdItemStatesCollectionChanged;

        // When there is no ClientService, nothing is deserialized into stateMsg, so models keep
        // only what the init methods give them.
        if (ClientService.Instance != null)
        {
            ClientService.Instance.PushStateDataEvent += client_PushStateDataEvent;
        }

        InitLevelData();
        InitAdvertisementData();
        InitClientMissionData();
    }

    /// <summary>
    /// 销毁
    /// </summary>
    public void ClearInstance()
    {
        // Detaches only the push event; the StateMessage subscriptions made in CreateInstance stay
        // attached.
        if (ClientService.Instance != null)
        {
            ClientService.Instance.PushStateDataEvent -= client_PushStateDataEvent;
        }
    }

    private void client_PushStateDataEvent(NetBuffer buffer)
    {
        // Deserializing raises stateMsg's collection events, which route into the handlers in this
        // class.
        stateMsg.Deserialize(buffer);
    }
    #endregion Singleton

    private void StateMsg_PropertyChanged(object sender, string propertyName)
    {
    }

    #region Core

    #region Level
    /// <summary> 关卡数据 </summary>
    private ObservableList<LevelItemModel> levelNodeList;
    /// <summary> 关卡数据 </summary>
    private Dictionary<int, LevelItemModel> levelNodeDic;
    /// <summary> 关卡章节 </summary>
    private ObservableList<LevelChapterModel> levelChapterList;
    /// <summary> 关卡章节 </summary>
    private Dictionary<int, LevelChapterModel> levelChapterDic;
    /// <summary> 线索总界面--界面数据 </summary>
    private Dictionary<int, LevelNodeModel> levelNodeModelDic;
    /// <summary> 线索总界面--界面数据 </summary>
    private ObservableList<LevelNodeModel> levelNodeModelList;
    /// <summary> 线索总界面--总文件夹数据 </summary>
    private ObservableList<LevelPageModel> levelPageModelList;

    public ObservableList<LevelItemModel> LevelNodeList { get { return levelNodeList; } }
    public Dictionary<int, LevelItemModel> LevelNodeDic { get { return levelNodeDic; } }
    public ObservableList<LevelChapterModel> LevelChapterList { get { return levelChapterList; } }
    public Dictionary<int, LevelChapterModel> LevelChapterDic { get { return levelChapterDic; } }
    public ObservableList<LevelNodeModel> LevelNodeModelList { get { return levelNodeModelList; } }
    public Dictionary<int, LevelNodeModel> LevelNodeModelDic { get { return levelNodeModelDic; } }
    public ObservableList<LevelPageModel> LevelPageModelList { get { return levelPageModelList; } }

    /// <summary>
    /// Chapters are built before level nodes because InitLevelNodeData attaches each node to its
    /// chapter through levelChapterDic.
    /// </summary>
    private void InitLevelData()
    {
        levelChapterDic = new Dictionary<int, LevelChapterModel>();
        levelChapterList = new ObservableList<LevelChapterModel>();
        levelNodeDic = new Dictionary<int, LevelItemModel>();
        levelNodeList = new ObservableList<LevelItemModel>();
        levelNodeModelDic = new Dictionary<int, LevelNodeModel>();
        levelNodeModelList = new ObservableList<LevelNodeModel>();
        levelPageModelList = new ObservableList<LevelPageModel>();

        InitLevelChapterData();
        InitLevelNodeData();
        InitLevelNodeModelData();
    }

    private void InitLevelChapterData()
    {
        GameDataSet gameDataSet = GameDataSet.Instance;
        LevelChapterModel levelChapter = null;
        //遍历所有的数据
        foreach (KeyValuePair<int, LevelChapterData> item in gameDataSet.levelChapterDataDictionary)
        {
            levelChapter = new LevelChapterModel(item.Value);
            levelChapterList.Add(levelChapter);
            // Keyed by the chapter table's key, which is also the key the chapter-state handler
            // uses for lookups.
            levelChapterDic.Add(item.Key, levelChapter);
        }
    }

    private void InitLevelNodeData()
    {
        GameDataSet gameDataSet = GameDataSet.Instance;
        LevelItemModel node = null;

        LevelState levelState = null;
        //遍历所有的数据
        foreach (LevelData levelData in gameDataSet.levelDataDictionary.Values)
        {
            node = new LevelItemModel(levelData);
            levelNodeList.Add(node);
            // Keyed by LevelID and not by the table key; a repeated LevelID makes Add throw.
            levelNodeDic.Add(levelData.LevelID, node);

            // States already in stateMsg are applied here, and later ones arrive through
            // OnLevelStatesCollectionChanged.
            if (stateMsg.LevelStates.TryGetValue(levelData.LevelID, out levelState))
            {
                node.SetStateMsg(levelState);
            }

            // 绑定到章节数据里
            if (levelChapterDic.ContainsKey(levelData.ChapterID))
            {
                levelChapterDic[levelData.ChapterID].LevelItemList.Add(node);
            }
        }
    }

    /// <summary>
    /// Splits the clues into pages of nine, rounding up. With 20 clues it makes 3 pages: page 0
    /// holds nodes 1–9, page 1 holds 10–18 and page 2 holds 19–20. With 0 clues it makes no pages
    /// and no nodes.
    /// </summary>
    private void InitLevelNodeModelData()
    {
        GameDataSet gameDataSet = GameDataSet.Instance;
        //获取线索总界面的数据的数量
        int clueCount = gameDataSet.clueDataDic.Values.Count;
        //计算总文件夹对应的数量
        int fileCount = 9;
        //计算出对应的文件夹数量
        int folderCount = clueCount % fileCount == 0 ? clueCount / fileCount : clueCount / fileCount + 1;
        for (int i = 0; i < folderCount; i++)
        {//计算出文件夹对应的数量，初始化数据
            levelPageModelList.Add(new LevelPageModel());
        }
        //遍历所有的数据
        LevelNodeModel clueNode = null;
        // Nodes are numbered 1..clueCount by position, not by the keys of clueDataDic, and that
        // number is the Index that OnPlayerMsgChanged compares.
        for (int i = 1; i <= clueCount; i++)
        {
            clueNode = new LevelNodeModel(i);
            levelNodeModelList.Add(clueNode);
            //线索节点
            levelNodeModelDic.Add(i, clueNode);
        }
        for (int i = 0; i < levelPageModelList.Count; i++)
        {
            int startIndex = 1 + fileCount * i;
            int endIndex = fileCount * (1 + i);
            // Clamps the last page so it does not read node numbers past clueCount.
            if (endIndex > clueCount) endIndex = clueCount;
            for (int j = startIndex; j <= endIndex; j++)
            {
                levelPageModelList[i].LevelNodeList.Add(levelNodeModelDic[j]);
            }
        }
    }

    private void OnLevelChapterStatesCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                LevelChapterModel addChapter = null;
                // The pair's key is the chapter ID used when levelChapterDic was filled.
                foreach (KeyValuePair<int, LevelChapterState> stateItem in args.NewItems)
                {
                    if (LevelChapterDic.TryGetValue(stateItem.Key, out addChapter))
                    {
                        addChapter.SetStateMsg(stateItem.Value);
                    }
                }
                break;
            case NotifyCollectionChangedAction.Remove:
                break;
            case NotifyCollectionChangedAction.Replace:
                break;
            case NotifyCollectionChangedAction.Move:
                break;
            case NotifyCollectionChangedAction.Reset:
                break;
            default:
                break;
        }
    }

    private void OnLevelStatesCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                LevelItemModel addNode = null;
                foreach (KeyValuePair<int, LevelState> stateItem in args.NewItems)
                {
                    // The lookup uses the state's own LevelID, not the pair's key, to match how
                    // levelNodeDic was keyed.
                    if (levelNodeDic.TryGetValue(stateItem.Value.LevelID, out addNode))
                    {
                        addNode.SetStateMsg(stateItem.Value);
                    }
                }
                break;
            case NotifyCollectionChangedAction.Remove:
                break;
            case NotifyCollectionChangedAction.Replace:
                break;
            case NotifyCollectionChangedAction.Move:
                break;
            case NotifyCollectionChangedAction.Reset:

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Sets each clue node's state from the player's level. With a best of 3 and 10 clues, nodes
    /// 1–3 become Finish, node 4 becomes Unlock and nodes 5–10 become Lock. When the best equals
    /// the clue count, every node becomes Finish.
    /// </summary>
    public void OnPlayerMsgChanged()
    {
        int bestClueNodeId = PlayerCharacter.Instance.CurLevel;//当前服务器通关的最大关卡
        int totalCount = GameDataSet.Instance.clueDataDic.Values.Count;
        foreach (LevelNodeModel item in levelNodeModelList)
        {
            if (bestClueNodeId == totalCount)
            {//全部通关
                item.SetStateMsg(LevelUnlockState.Finish);
            }
            else
            {
                if (item.Index <= bestClueNodeId)
                {
                    item.SetStateMsg(LevelUnlockState.Finish);
                }
                if (item.Index == bestClueNodeId + 1)
                {
                    item.SetStateMsg(LevelUnlockState.Unlock);
                }
                // Index - 1 > best is the same as Index > best + 1, so it never overlaps the
                // Unlock case above.
                if (item.Index - 1 > bestClueNodeId)
                {
                    item.SetStateMsg(LevelUnlockState.Lock);
                }
            }
        }
    }
    #endregion

    #region Mission
    /// <summary>
    /// 每日任务
    /// </summary>
    private ObservableList<DailyMissionsItemModel> dailyMissionsItemModelList;
    /// <summary>
    /// 每日任务
    /// </summary>
    private Dictionary<int, DailyMissionsItemModel> dailyMissionsItemModelDic;

    /// <summary>
    /// 成就任务
    /// </summary>
    private ObservableList<AvatarMissionItemModel> avatarMissionsItemModelList;
    /// <summary>
    /// 成就任务
    /// </summary>
    private Dictionary<int, AvatarMissionItemModel> avatarMissionsItemModelDic;

    public Dictionary<int, AvatarMissionItemModel> AvatarMissionsItemModelDic { get { return avatarMissionsItemModelDic; } }

    private DailyMissionsItemModel selectedDailyMissionItemModel;

    public DailyMissionsItemModel SelectedDailyMissionItemModel { get { return selectedDailyMissionItemModel; } }
    public ObservableList<DailyMissionsItemModel> DailyMissionsItemModelList { get { return dailyMissionsItemModelList; } }

    /// <summary>
    /// Avatar mission models are copied from the missions already in stateMsg. The daily list
    /// starts empty and is filled only by Add events. The subscriptions come after the copy, so
    /// items present now are not added twice.
    /// </summary>
    private void InitClientMissionData()
    {
        dailyMissionsItemModelList = new ObservableList<DailyMissionsItemModel>();
        dailyMissionsItemModelDic = new Dictionary<int, DailyMissionsItemModel>();

        avatarMissionsItemModelList = new ObservableList<AvatarMissionItemModel>();
        avatarMissionsItemModelDic = new Dictionary<int, AvatarMissionItemModel>();

        AvatarMissionItemModel avatarMItem = null;
        foreach (KeyValuePair<int, MissionMessage> item in stateMsg.AvatarMissions)
        {
            avatarMItem = new AvatarMissionItemModel(item.Value);
            avatarMissionsItemModelDic.Add(item.Key, avatarMItem);
            avatarMissionsItemModelList.Add(avatarMItem);
        }

        stateMsg.DailyMissions.CollectionChanged += DailyMissions_CollectionChanged;
        stateMsg.AvatarMissions.CollectionChanged += OnAvatarMissionsCollectionChanged;
    }

    private void DailyMissions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                DailyMissionsItemModel dailyMItem = null;
                // Each added daily mission gets a model stored in both collections; a key already
                // in the dictionary makes Add throw.
                foreach (KeyValuePair<int, MissionMessage> keyValuePair in args.NewItems)
                {
                    dailyMItem = new DailyMissionsItemModel(keyValuePair.Value);
                    dailyMissionsItemModelList.Add(dailyMItem);
                    dailyMissionsItemModelDic.Add(keyValuePair.Key, dailyMItem);

                    // dailyMItem is declared outside the loop, so a lambda capturing it would see
                    // the last item assigned. currentItem is a new variable on each pass, so each
                    // command stays tied to its own item.
                    DailyMissionsItemModel currentItem = dailyMItem;
                    dailyMItem.GoToTaskMenu = new RelayCommand(() =>
                    { GoToMissionTargetMenu(currentItem); }, null);

                    dailyMItem.GetAwardCommand = new RelayCommand(() =>
                    { GetDailyMissionItemAward(currentItem); }, null);
                }
                break;
            case NotifyCollectionChangedAction.Remove:
                DailyMissionsItemModel removeMItem = null;
                foreach (KeyValuePair<int, MissionMessage> item in args.OldItems)
                {
                    // Removal matches on key; keys without a model are skipped.
                    if (dailyMissionsItemModelDic.TryGetValue(item.Key, out removeMItem))
                    {
                        dailyMissionsItemModelList.Remove(removeMItem);
                        dailyMissionsItemModelDic.Remove(item.Key);
                    }
                }
                break;
            case NotifyCollectionChangedAction.Replace:

                break;
            case NotifyCollectionChangedAction.Move:

                break;
            case NotifyCollectionChangedAction.Reset:
                // Reset empties both the list and the dictionary so they stay consistent with each
                // other.
                dailyMissionsItemModelList.Clear();
                dailyMissionsItemModelDic.Clear();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Mirrors the daily handler for avatar missions but attaches no commands; added keys already
    /// present make Add throw.
    /// </summary>
    private void OnAvatarMissionsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                AvatarMissionItemModel avatarMItem = null;
                foreach (KeyValuePair<int, MissionMessage> item in args.NewItems)
                {
                    avatarMItem = new AvatarMissionItemModel(item.Value);
                    avatarMissionsItemModelList.Add(avatarMItem);
                    avatarMissionsItemModelDic.Add(item.Key, avatarMItem);
                }
                break;
            case NotifyCollectionChangedAction.Remove:
                AvatarMissionItemModel removeMItem = null;
                foreach (KeyValuePair<int, MissionMessage> item in args.OldItems)
                {
                    if (avatarMissionsItemModelDic.TryGetValue(item.Key, out removeMItem))
                    {
                        avatarMissionsItemModelList.Remove(removeMItem);
                        avatarMissionsItemModelDic.Remove(item.Key);
                    }
                }
                break;
            case NotifyCollectionChangedAction.Replace:

                break;
            case NotifyCollectionChangedAction.Move:

                break;
            case NotifyCollectionChangedAction.Reset:
                avatarMissionsItemModelList.Clear();
                avatarMissionsItemModelDic.Clear();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns null and logs an error when the mission ID has no model.
    /// </summary>
    public AvatarMissionItemModel GetAvatarMissionItem(int missionID)
    {
        AvatarMissionItemModel itemModel = null;
        if (!avatarMissionsItemModelDic.TryGetValue(missionID, out itemModel))
        {
            Debug.LogError("Avatar Mission is null, MissionID = " + missionID);
        }
        return itemModel;
    }

    private void GoToMissionTargetMenu(IMissionItemModel current)
    {
    }

    /// <summary>
    /// Sends a claim only when the mission is done and its award is not yet taken, and records the
    /// item in SelectedDailyMissionItemModel before the request goes out. currentItem must not be
    /// null.
    /// </summary>
    private void GetDailyMissionItemAward(DailyMissionsItemModel currentItem)
    {
        if (ClientService.Instance != null && currentItem.IsDone && !currentItem.IsGetAward)
        {
            selectedDailyMissionItemModel = currentItem;
            ClientService.Instance.ServerService.ClaimDailyMission(currentItem.NestMissionMsg.MissionID);
        }
    }

    #endregion

    #endregion
}
