/*
 * Shows the treasure chest state. StarIndex mirrors the player's TreasureGrade, and EnableTreasure
 * is true only when that grade is above zero and a reward video is available for the open-treasure
 * ad. Start sets both, creates the open command and subscribes to the gacha reply; OnDestroy
 * unsubscribes. Opening sends a Normal gachabox request, and a successful, non-null reply
 * refreshes both values from the player's current grade.
 */
using Gravity.DataBinding;
using Gravity.DontDance;

public class TreasureViewModel : BindableMonoBehaviour
{
    private const string BindingName = "TreasureViewModel";
    private int starIndex;
    private bool enableTreasure;

    public int StarIndex
    {
        get { return this.starIndex; }
        set { SetProperty(ref this.starIndex, value); }
    }

    /// <summary>
    /// 啟用寶箱狀態
    /// </summary>
    public bool EnableTreasure
    {
        get { return this.enableTreasure; }
        set { SetProperty(ref this.enableTreasure, value); }
    }

    //開啟寶箱
    public ICommand OpenTreasureCommand { get; private set; }

    private void Start()
    {
        this.StarIndex = (int)PlayerCharacter.Instance.PlayerMsg.TreasureGrade;
        this.EnableTreasure = CheckEnableTreasure();

        this.OpenTreasureCommand = new RelayCommand(this.OpenTreasure);

        BindUtility.AddSource(this, BindingName);
        ClientService.Instance.ReplyOpenGachaboxEvent += OnReplyOpenGachaboxEvent;
    }

    private void OnDestroy()
    {
        ClientService.Instance.ReplyOpenGachaboxEvent -= OnReplyOpenGachaboxEvent;
        BindUtility.RemoveSource(this);
    }

    /// <summary>
    /// 開啟寶箱
    /// </summary>
    private void OpenTreasure()
    {
        ClientService.Instance.ServerService.OpenGachabox(GachaboxType.Normal);
    }

    private void OnReplyOpenGachaboxEvent(GachaboxResult result, GachaboxReplyMessage replyMsg)
    {
        // Failed or empty replies leave the star and chest state unchanged.
        if (result != GachaboxResult.Success)
        {
            return;
        }

        if (replyMsg == null)
            return;

        if (replyMsg.ItemType == ItemType.Character)
        {
            // Character, Road and Trail results are looked up by item ID in BagManager's matching
            // dictionary; other types build a RewardItemModel from the type, ID and amount.
            AvatarItemModel charaModel = BagManager.Instance.AvaterItemDic[replyMsg.ItemID];
        }
        else if (replyMsg.ItemType == ItemType.Road)
        {
            AvatarItemModel roadModel = BagManager.Instance.RoadItemDic[replyMsg.ItemID];
        }
        else if (replyMsg.ItemType == ItemType.Trail)
        {
            AvatarItemModel trailModel = BagManager.Instance.TailItemDic[replyMsg.ItemID];
        }
        else
        {
            RewardItemModel itemModel = new RewardItemModel(new Reward(replyMsg.ItemType, replyMsg.ItemID, replyMsg.Amount));
        }

        //開完箱子星星歸零
        this.StarIndex = (int)PlayerCharacter.Instance.PlayerMsg.TreasureGrade;
        // Recomputed rather than set to zero, so both values follow whatever grade the player now
        // holds.
        this.EnableTreasure = CheckEnableTreasure();
    }

    /// <summary>
    /// 檢查是否啟用寶箱
    /// </summary>
    /// <returns></returns>
    private bool CheckEnableTreasure()
    {
        bool EnableOpenTreasureState = (int)PlayerCharacter.Instance.PlayerMsg.TreasureGrade > 0;
        // The ad data is found by AdCategory.OpenTreasure, and its AdSceneID is what the
        // availability check uses.
        AdvertisementItem adsItem = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.OpenTreasure);

        return EnableOpenTreasureState && AdvertisementManager.Instance.IsRewardVideoAvailable(adsItem.AdSceneID);
    }
}
