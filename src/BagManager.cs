/*
 * Holds the client-side inventory view models for avatars, trails, roads, shop packages and
 * collectable props, built once from GameDataSet tables and then kept in step with server
 * inventory data. CreateInstance must run first: it creates every collection, hooks the
 * InventoryMessage collections and the ClientService events, and fills the models from the static
 * tables. Pushed inventory buffers are deserialized into InventoryMessage, whose collection Add
 * notifications are matched by item ID to the prebuilt models. Purchases go out through
 * BuyShopItem, which masks the main menu until the shop reply arrives; ClearInstance detaches the
 * handlers but keeps the built data.
 */
using System.Collections.Generic;
using Gravity.DataBinding;
using Gravity.DontDance;
using Lidgren.Network;
using UnityEngine;

public class BagManager
{
    /// <summary>
    /// Server-side inventory state; its collections raise the change events that push new entries
    /// into the models below.
    /// </summary>
    private InventoryMessage inventoryMsg;

    /// <summary>
    /// Shop packages in the order the shop table is enumerated, each given a buy command in
    /// InitShopPackageData.
    /// </summary>
    private ObservableList<GamePackageItemModel> packageItemList;
    private AvatarItemModel currentAvaterItem;
    private AvatarItemModel currentTrailItem;

    private AvatarItemModel currentRoadItem;

    /// <summary>
    /// Avatar models keyed by the character table key; the same objects also sit in avaterItemList
    /// and in one grade group of avatarGradeItemDic.
    /// </summary>
    private Dictionary<string, AvatarItemModel> avaterItemDic;
    private List<AvatarItemModel> avaterItemList;
    /// <summary>
    /// Avatar models grouped by grade; a group is created when the first item of that grade is
    /// seen.
    /// </summary>
    private Dictionary<CharacterGrade, AvatarGradeItemModel> avatarGradeItemDic;

    private Dictionary<string, AvatarItemModel> tailItemDic;
    /// <summary>
    /// Prop models keyed by itemID; SetCollectItemData reads it by consecutive IDs when filling
    /// pages, and collect updates find their model here.
    /// </summary>
    private Dictionary<int, PropItemModel> propItemModelDic;

    private ObservableList<PropItemModel> propItemModelList;
    /// <summary>
    /// Pages of at most nine prop models each, filled in SetCollectItemData.
    /// </summary>
    private ObservableList<PropPageModel> propPageModelList;



    private List<AvatarItemModel> tailItemList;
    private Dictionary<CharacterGrade, AvatarGradeItemModel> tailGradeItemDic;

    private Dictionary<string, AvatarItemModel> roadItemDic;
    private List<AvatarItemModel> roadItemList;

    internal List<AvatarItemModel> pendingItemUnlockList;


    private Dictionary<CharacterGrade, AvatarGradeItemModel> roadGradeItemDic;


    //商品类型索引
    public Dictionary<PackageCategoryFlag, GamePackageItemModel> packageItemDic;

    


    public InventoryMessage InventoryMsg
    {
        get { return inventoryMsg; }
    }



    public Dictionary<string,AvatarItemModel> TailItemDic
    {
        get { return tailItemDic; }
    }

    public List<AvatarItemModel> TailItemList
    {
        get { return tailItemList; }
    }

    public Dictionary<CharacterGrade, AvatarGradeItemModel> TailGradeItemDic
    {
        get { return tailGradeItemDic; }
    }

    public Dictionary<string, AvatarItemModel> RoadItemDic
    {
        get { return roadItemDic; }
    }

    public List<AvatarItemModel> RoadItemList
    {
        get { return roadItemList; }
    }

    public Dictionary<CharacterGrade, AvatarGradeItemModel> RoadGradeItemDic
    {
        get { return roadGradeItemDic; }
    }



    public Dictionary<CharacterGrade, AvatarGradeItemModel> AvatarGradeItemDic
    {
        get { return avatarGradeItemDic; }
    }


    public Dictionary<string, AvatarItemModel> AvaterItemDic
    {
        get { return avaterItemDic; }
    }

    public List<AvatarItemModel> AvaterItemList
    {
        get { return avaterItemList; }
    }

    public AvatarItemModel CurrentAvaterItem
    {
        get { return currentAvaterItem; }
    }

    public AvatarItemModel CurrentTrailItem
    {
        get { return currentTrailItem; }
    }

    public AvatarItemModel CurrentRoadItem
    {
        get { return currentRoadItem; }
    }

    public ObservableList<GamePackageItemModel> PackageItemList
    {
        get { return packageItemList; }
    }

    public ObservableList<PropItemModel> PropItemModelList
    {
        get { return propItemModelList; }
    }

    public Dictionary<int, PropItemModel> PropItemModelDic
    {
        get { return propItemModelDic; }
    }

    public ObservableList<PropPageModel> PropPageModelList
    {
        get { return propPageModelList; }
    }

    /// <summary>
    /// Private, so Instance is the only way to reach the object; every collection field stays null
    /// until CreateInstance runs.
    /// </summary>
    private BagManager()
    {

    }

    private class Nested
    {
        /// <summary>
        /// Static holder whose readonly field is set once by the runtime's static initialization of
        /// this nested type.
        /// </summary>
        internal static readonly BagManager instance = new BagManager();
    }

    public static BagManager Instance
    {
        get { return Nested.instance; }
    }

    /// <summary>
    /// Must run before any other member is used; the collections are created first because the
    /// subscribed handlers and the builders called below all write into them.
    /// </summary>
    public void CreateInstance()
    {
        inventoryMsg = new InventoryMessage();


        pendingItemUnlockList = new List<AvatarItemModel>();

        avatarGradeItemDic = new Dictionary<CharacterGrade, AvatarGradeItemModel>();
        avaterItemDic = new Dictionary<string, AvatarItemModel>();
        avaterItemList = new List<AvatarItemModel>();

        tailGradeItemDic = new Dictionary<CharacterGrade, AvatarGradeItemModel>();
        tailItemDic = new Dictionary<string, AvatarItemModel>();
        tailItemList = new List<AvatarItemModel>();

        roadGradeItemDic = new Dictionary<CharacterGrade, AvatarGradeItemModel>();
        roadItemDic = new Dictionary<string, AvatarItemModel>();
        roadItemList = new List<AvatarItemModel>();
        packageItemList = new ObservableList<GamePackageItemModel>();
        packageItemDic = new Dictionary<PackageCategoryFlag, GamePackageItemModel>();
        propItemModelList = new ObservableList<PropItemModel>();
        propItemModelDic = new Dictionary<int, PropItemModel>();
        propPageModelList = new ObservableList<PropPageModel>();

        // These handlers fire when Deserialize changes the inventory collections; an ID with no
        // built model is skipped.
        InventoryMsg.CharacterItems.CollectionChanged += OnCharacterItemsCollectionChanged;
        inventoryMsg.TailItems.CollectionChanged += OnTailItemsCollectionChanged;
        inventoryMsg.RoadItems.CollectionChanged += OnRoadItemsCollectionChanged;

        inventoryMsg.CollectItems.CollectionChanged += OnCollectItemsCollectionChanged;



        // Without a ClientService no server events are hooked, but the static models below are
        // still built.
        if (ClientService.Instance != null)
        {
            ClientService clientService = ClientService.Instance;
            clientService.PushInventoryDataEvent += clientService_PushInventoryDataEvent;
            clientService.ReplyBuyShopItemEvent += OnReplyBuyShopItemEvent;
            clientService.ReplyBuyItemEvent += OnReplyBuyItemEvent;
            clientService.ReplyUnlockPopEvent += OnReplyUnlockPopEvent;
        }

        //创建Avater仓库和商店数据
        SetAvaterItemListData();
        //创建Tail仓库和商店数据
        SetTailItemListData();
        //创建Road仓库和商店数据
        SetRoadItemListData();
        //创建商店道具包数据
        InitShopPackageData();
        SetCollectItemData();
    }

    private void OnReplyUnlockPopEvent(InventoryResult result,int itemID)
    {
    }


    /// <summary>
    /// Detaches every handler attached in CreateInstance; the built models and inventory data stay
    /// in place.
    /// </summary>
    public void ClearInstance()
    {
        if (inventoryMsg != null)
        {
            inventoryMsg.CharacterItems.CollectionChanged -= OnCharacterItemsCollectionChanged;
            inventoryMsg.TailItems.CollectionChanged -= OnTailItemsCollectionChanged;
            inventoryMsg.RoadItems.CollectionChanged -= OnRoadItemsCollectionChanged;
            inventoryMsg.CollectItems.CollectionChanged -= OnCollectItemsCollectionChanged;
        }

        if (ClientService.Instance != null)
        {
            ClientService clientService = ClientService.Instance;
            clientService.PushInventoryDataEvent -= clientService_PushInventoryDataEvent;
            clientService.ReplyBuyShopItemEvent -= OnReplyBuyShopItemEvent;
            clientService.ReplyBuyItemEvent -= OnReplyBuyItemEvent;
            clientService.ReplyUnlockPopEvent -= OnReplyUnlockPopEvent;
        }
    }

    private void clientService_PushInventoryDataEvent(NetBuffer buffer)
    {
        // Deserializing raises the collection change events whose handlers copy the new entries
        // into the matching models.
        inventoryMsg.Deserialize(buffer);
    }

    /// <summary>
    /// 更新角色列表组数据
    /// </summary>
    private void OnCharacterItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
        // Only Add is acted on: each new entry's ItemID picks the avatar model, which takes the
        // entry's data, and IDs with no model are ignored. Replace, Remove, Move and Clear change
        // nothing.
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                AvatarItemModel avatarItemModel = null;
                foreach (KeyValuePair<string, CharacterItem> keyValuePair in args.NewItems)
                {
                    if(avaterItemDic.TryGetValue(keyValuePair.Value.ItemID, out avatarItemModel))
                    {
                        avatarItemModel.SetAvaterItemMsg(keyValuePair.Value);
                    }
                }
                break;
            case NotifyCollectionChangedAction.Replace:
                break;
            case NotifyCollectionChangedAction.Remove:
                break;
            case NotifyCollectionChangedAction.Move:
                break;
            case NotifyCollectionChangedAction.Clear:
                break;
        }
    }

    /// <summary>
    /// Same handling as for avatars, matched against the tail models.
    /// </summary>
    private void OnTailItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                AvatarItemModel avatarItemModel = null;
                foreach (KeyValuePair<string, CharacterItem> keyValuePair in args.NewItems)
                {
                    if (tailItemDic.TryGetValue(keyValuePair.Value.ItemID, out avatarItemModel))
                    {
                        avatarItemModel.SetAvaterItemMsg(keyValuePair.Value);
                    }
                }
                break;
            case NotifyCollectionChangedAction.Replace:
                break;
            case NotifyCollectionChangedAction.Remove:
                break;
            case NotifyCollectionChangedAction.Move:
                break;
            case NotifyCollectionChangedAction.Clear:
                break;
        }
    }

    /// <summary>
    /// Same handling as for avatars, matched against the road models.
    /// </summary>
    private void OnRoadItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                AvatarItemModel avatarItemModel = null;
                foreach (KeyValuePair<string, CharacterItem> keyValuePair in args.NewItems)
                {
                    if (roadItemDic.TryGetValue(keyValuePair.Value.ItemID, out avatarItemModel))
                    {
                        avatarItemModel.SetAvaterItemMsg(keyValuePair.Value);
                    }
                }
                break;
            case NotifyCollectionChangedAction.Replace:
                break;
            case NotifyCollectionChangedAction.Remove:
                break;
            case NotifyCollectionChangedAction.Move:
                break;
            case NotifyCollectionChangedAction.Clear:
                break;
        }
    }

    private void OnCollectItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
        // Only Add is acted on; each new collect entry sets the state of the prop model with the
        // same ItemID in propItemModelDic, and unknown IDs are skipped.
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                PropItemModel itemModel = null;
                foreach(KeyValuePair<string,CollectItem> keyValuePair in args.NewItems)
                {
                    if(propItemModelDic.TryGetValue(keyValuePair.Value.ItemID, out itemModel))
                    {
                        itemModel.SetStateMsg(keyValuePair.Value);
                    }
                }
                break;
            case NotifyCollectionChangedAction.Replace:
                break;
            case NotifyCollectionChangedAction.Remove:
                break;
            case NotifyCollectionChangedAction.Move:
                break;
            case NotifyCollectionChangedAction.Clear:
                break;
        }
    }

    /// <summary>
    /// 初始化游戏中包袋商店的道具包数据
    /// </summary>
    private void InitShopPackageData()
    {
        GameDataSet gameDataSet = GameDataSet.Instance;
        Dictionary<string, ShopItemData> shopItemDataDic = gameDataSet.shopItemDataDictionary;
        PackageItemData packageData = null;
        GamePackageItemModel packageItemModel = null;
        foreach (KeyValuePair< string, ShopItemData> keyValuePair in shopItemDataDic)
        {
            // Only shop entries of category Package become package models; each gets the shop key,
            // the shop data and the package data found through its item reference.
            if (keyValuePair.Value.Category == ItemType.Package)
            {
                packageData = gameDataSet.GetPackageItemData(keyValuePair.Value.ItemRef.ItemID);
                packageItemModel = new GamePackageItemModel(keyValuePair.Key, keyValuePair.Value, packageData);
                packageItemList.Add(packageItemModel);
                // Dictionary.Add throws on a repeated key, so each package must have its own
                // ItemCategory.
                packageItemDic.Add(packageItemModel.ItemCategory, packageItemModel);
            }
        }
        foreach (GamePackageItemModel packageItem in packageItemList)
        {
            // Copied to a local so each command's lambda captures its own item rather than the
            // loop variable, which older C# compilers shared across iterations.
            GamePackageItemModel currentItem = packageItem;
            packageItem.BuyCommand = new RelayCommand(() =>
            {
                // Resolves to the ShopItemModel overload, which sends the item's ShopItemID.
                BuyShopItem(currentItem);
            });
        }
    }


    /// <summary>
    /// 设置Avater道具数据
    /// </summary>
    private void SetAvaterItemListData()
    {
        Dictionary<string, CharacterItemData> characterItemDataDic = GameDataSet.Instance.characterItemDataDictionary;
        AvatarItemModel avaterModel = null;
        // Each table entry gives one model stored three ways: in the list, by table key, and in
        // the group for its grade. For example grades A, B, A give two groups, with A holding the
        // first and third model.
        foreach (KeyValuePair<string, CharacterItemData> keyValuePair in characterItemDataDic)
        {
            avaterModel = new AvatarItemModel(keyValuePair.Value);
            avaterItemList.Add(avaterModel);
            avaterItemDic.Add(keyValuePair.Key, avaterModel);
            AvatarGradeItemModel avatarGradeItemModel = null;
            //判断是否存在同样品级的衣服组数据
            if (avatarGradeItemDic.TryGetValue(keyValuePair.Value.Grade, out avatarGradeItemModel))
            {
                avatarGradeItemModel.AvatarItemList.Add(avaterModel);
            }
            else
            {
                avatarGradeItemModel = new AvatarGradeItemModel();
                avatarGradeItemModel.SetGradeLevel(keyValuePair.Value.Grade);
                avatarGradeItemModel.AvatarItemList.Add(avaterModel);
                avatarGradeItemDic.Add(keyValuePair.Value.Grade, avatarGradeItemModel);
            }
        }

    }

    /// <summary>
    /// 设置Tail道具数据
    /// </summary>
    private void SetTailItemListData()
    {
        Dictionary<string, CharacterItemData> tailItemDataDic = GameDataSet.Instance.tailItemDataDictionary;
        AvatarItemModel avaterModel = null;
        // Mirrors SetAvaterItemListData for the tail table, with its own list, dictionary and
        // grade groups.
        foreach (KeyValuePair<string, CharacterItemData> keyValuePair in tailItemDataDic)
        {
            avaterModel = new AvatarItemModel(keyValuePair.Value);
            tailItemList.Add(avaterModel);
            tailItemDic.Add(keyValuePair.Key, avaterModel);
            AvatarGradeItemModel avatarGradeItemModel = null;
            //判断是否存在同样品级的衣服组数据
            if (tailGradeItemDic.TryGetValue(keyValuePair.Value.Grade, out avatarGradeItemModel))
            {
                avatarGradeItemModel.AvatarItemList.Add(avaterModel);
            }
            else
            {
                avatarGradeItemModel = new AvatarGradeItemModel();
                avatarGradeItemModel.SetGradeLevel(keyValuePair.Value.Grade);
                avatarGradeItemModel.AvatarItemList.Add(avaterModel);
                tailGradeItemDic.Add(keyValuePair.Value.Grade, avatarGradeItemModel);

            }
        }

    }

    /// <summary>
    /// 设置Road道具数据
    /// </summary>
    private void SetRoadItemListData()
    {
        Dictionary<string, CharacterItemData> roadItemDataDic = GameDataSet.Instance.roadItemDataDictionary;
        AvatarItemModel avaterModel = null;
        // Mirrors SetAvaterItemListData for the road table, with its own list, dictionary and
        // grade groups.
        foreach (KeyValuePair<string, CharacterItemData> keyValuePair in roadItemDataDic)
        {
            avaterModel = new AvatarItemModel(keyValuePair.Value);
            roadItemList.Add(avaterModel);
            roadItemDic.Add(keyValuePair.Key, avaterModel);
            AvatarGradeItemModel avatarGradeItemModel = null;
            //判断是否存在同样品级的衣服组数据
            if (roadGradeItemDic.TryGetValue(keyValuePair.Value.Grade, out avatarGradeItemModel))
            {
                avatarGradeItemModel.AvatarItemList.Add(avaterModel);
            }
            else
            {
                avatarGradeItemModel = new AvatarGradeItemModel();
                avatarGradeItemModel.SetGradeLevel(keyValuePair.Value.Grade);
                avatarGradeItemModel.AvatarItemList.Add(avaterModel);
                roadGradeItemDic.Add(keyValuePair.Value.Grade, avatarGradeItemModel);
            }
        }
    }

    //设置生产道具数据
    private void SetCollectItemData()
    {
        PropItemModel itemModel = null;
        // Pages hold nine items and the page count rounds up: 20 items give 20 / 9 = 2 full pages
        // plus one, so 3 pages; 18 items give exactly 2.
        int pageDataCount = GameDataSet.Instance.itemDataDic.Values.Count;
        int step = 9;
        int pageCount = pageDataCount % step == 0 ? pageDataCount / step : pageDataCount / step + 1;
        for (int i = 0; i < pageCount; i++ )
        {
            propPageModelList.Add(new PropPageModel());
        }
        foreach (ItemData itemData in GameDataSet.Instance.itemDataDic.Values)
        {
            itemModel = new PropItemModel(itemData);
            propItemModelList.Add(itemModel);
            // Dictionary.Add throws if two items share an itemID.
            propItemModelDic.Add(itemData.itemID, itemModel);
        }
        for(int i=0;i<propPageModelList.Count;i++)
        {
            // Page i covers IDs 1 + 9i through 9(i + 1), clipped to the item count: with 20 items,
            // page 2 spans 19 to 27, clipped to 20. Every ID from 1 to the item count must be
            // present, since the indexer below throws KeyNotFoundException on a missing one.
            int start = 1 + step * i;
            int end = step * (1 + i);
            if (end > pageDataCount)
                end = pageDataCount;
            for (int j = start; j <=end; j++)
            {
                propPageModelList[i].PropItemModelList.Add(propItemModelDic[j]);
            }
        }
    }
    /// <summary>
    /// 更新角色装备中的Itemdic数据
    /// </summary>
    public void UpdateEquipedCharacterItem()
    {
        // Compares the player's selected character ID with every avatar model, marking only the
        // match as equipped and making it the current item. An empty ID marks none, and when
        // nothing matches the current item keeps its previous value.
        string itemID = PlayerCharacter.Instance.PlayerMsg.SelectedCharacter;
        foreach (AvatarItemModel avaterItemModel in avaterItemList)
        {

            if (itemID != string.Empty && avaterItemModel.CharacterItem.ItemID == itemID)
            {
                avaterItemModel.IsEquiped = true;
                currentAvaterItem = avaterItemModel;
            }
            else
            {
                avaterItemModel.IsEquiped = false;
            }
        }

    }

    /// <summary>
    /// 更新角色装备中的TailItemDic数据
    /// </summary>
    public void UpdateEquipedTrailItem()
    {
        // Same as for avatars but over trail models; a null or empty selection marks none and
        // leaves currentTrailItem unchanged.
        string itemID = PlayerCharacter.Instance.PlayerMsg.SelectedTrail;
        foreach (AvatarItemModel avaterItemModel in tailItemList)
        {
            if (!string.IsNullOrEmpty(itemID) && avaterItemModel.CharacterItem.ItemID == itemID)
            {
                avaterItemModel.IsEquiped = true;
                currentTrailItem = avaterItemModel;
            }
            else
            {
                avaterItemModel.IsEquiped = false;
            }
        }
    }
    /// <summary>
    /// 更新角色装备中的roadItemDic数据
    /// </summary>
    public void UpdateEquipedRoadItem()
    {
        // Same as for avatars but over road models; a null or empty selection marks none and
        // leaves currentRoadItem unchanged.
        string itemID = PlayerCharacter.Instance.PlayerMsg.SelectedRoad;
        foreach (AvatarItemModel avaterItemModel in roadItemList)
        {
            if (!string.IsNullOrEmpty(itemID) && avaterItemModel.CharacterItem.ItemID == itemID)
            {
                avaterItemModel.IsEquiped = true;
                currentRoadItem = avaterItemModel;
            }
            else
            {
                avaterItemModel.IsEquiped = false;
            }
        }
    }

    public void BuyShopItem(ShopItemModel shopItemModel)
    {
        // A null model sends nothing.
        if (shopItemModel == null)
            return;
        BuyShopItem(shopItemModel.ShopItemID);
    }
    //发送购买商店物品
    public void BuyShopItem(string id)
    {
        // IDs missing from the shop table return here, so no request is sent and no mask is shown.
        ShopItemData shopItem = GameDataSet.Instance.GetShopItemData(id);
        if (shopItem == null)
        {
            return;
        }
        ClientService.Instance.ServerService.BuyShopItem(id);
        InstanceManager instanceManager = InstanceManager.Instance;
        if (instanceManager != null && instanceManager.mainMenu != null)
        {
            // The mask stays until OnReplyBuyShopItemEvent stops it.
            instanceManager.mainMenu.StartMask();
        }
    }

    private void OnReplyBuyShopItemEvent(InventoryResult result, string id, string reason)
    {

        // Stops the main menu mask started by BuyShopItem, whatever the result.
        InstanceManager instanceManager = InstanceManager.Instance;
        if (instanceManager != null && instanceManager.mainMenu != null)
        {
            instanceManager.mainMenu.StopMaskTask();
        }
    }
    //购买道具
    private void OnReplyBuyItemEvent(InventoryResult result, ItemType itemType, string itemID)
    {
        // Finds the bought model in the dictionary for its type, Trail or Road, with any other
        // type treated as an avatar; the indexers throw if itemID has no model. NotEnoughRuble
        // opens the preview message box for that item, and any other result closes the preview.
        PreviewViewModel previewViewModel = InstanceManager.Instance.preview;

        AvatarItemModel avatarItemModel = null;
        if (itemType == ItemType.Trail)
        {
            avatarItemModel = Instance.TailItemDic[itemID];
        }
        else if (itemType == ItemType.Road)
        {
            avatarItemModel = Instance.RoadItemDic[itemID];
        }
        else
        {
            avatarItemModel = Instance.AvaterItemDic[itemID];
        }

        if (result == InventoryResult.NotEnoughRuble)
        {
            previewViewModel.OpenPreviewMessageBox(avatarItemModel);
        }
        else
        {
            previewViewModel.CloseCommand.Execute();
        }
    }
}
