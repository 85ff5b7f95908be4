/*
 * Drives the preview box for one avatar item. OpenPreviewMessageBox stores the chosen model, picks
 * payment or collection mode from its unlock type, fills the tip, condition and price texts, and
 * then opens the box. The read-only icon, asset and type properties read straight from the stored
 * model, so they only update through the full property refresh done before opening. Closing turns
 * both modes off. The buy and view-ads commands send a BuyItem request for the stored item,
 * passing false for buying and true for ads.
 */
using Gravity.DataBinding;
using Gravity.DontDance;

public class PreviewViewModel : BindableMonoBehaviour
{
    private const string BindingName = "PreviewViewModel";

    private AvatarItemModel selectedItemModel;
    private bool enablePaymentState;
    private bool enableCollectionState;

    private string tipText;
    private string conditionFormatText;
    private string priceFormatText;

    private bool isPaymentNotEnough;

    public string ItemIcon
    {
        // Reads selectedItemModel directly; before the first OpenPreviewMessageBox call that field
        // is null, and reading this getter would throw.
        get { return this.selectedItemModel.ItemIcon; }
    }

    public string AssetName
    {
        get { return this.selectedItemModel.AssetName; }
    }

    public bool IsAvatarItem
    {
        get { return this.selectedItemModel.ItemType == ItemType.Character; }
    }

    public bool CanViewAds
    {
        // Fixed at false, so this binding never offers ad viewing.
        get { return false; }
    }

    public bool EnablePaymentState
    {
        get { return this.enablePaymentState; }
        set { SetProperty(ref this.enablePaymentState, value); }
    }

    public bool EnableCollectionState
    {
        get { return this.enableCollectionState; }
        set { SetProperty(ref this.enableCollectionState, value); }
    }

    public string TipText
    {
        get { return this.tipText; }
        set { SetProperty(ref this.tipText, value); }
    }

    public string ConditionFormatText
    {
        get { return this.conditionFormatText; }
        set { SetProperty(ref this.conditionFormatText, value); }
    }

    public string PriceFormatText
    {
        get { return this.priceFormatText; }
        set { SetProperty(ref this.priceFormatText, value); }
    }

    public bool IsPaymentNotEnough
    {
        get { return this.isPaymentNotEnough; }
        set { SetProperty(ref this.isPaymentNotEnough, value); }
    }

    public ICommand CloseCommand { get; private set; }
    public ICommand ViewAdsCommand { get; private set; }
    public ICommand BuyCommand { get; private set; }

    private void Start()
    {
        this.CloseCommand = new RelayCommand(this.CloseMessagebox);
        this.ViewAdsCommand = new RelayCommand(ViewAdsCollectAvatar);
        this.BuyCommand = new RelayCommand(ClickBuyButton);

        BindUtility.AddSource(this, BindingName);
    }

    private void OnDestroy()
    {
        BindUtility.RemoveSource(this);
    }

    /// <summary>
    /// 關閉面板
    /// </summary>
    private void CloseMessagebox()
    {
        this.PlayButtonAudio();

        // Both modes are switched off so the next open starts from a neutral state.
        this.EnablePaymentState = false;
        this.EnableCollectionState = false;
        MessageBoxManager.Instance.Close("PreviewMessagebox");
    }

    public void OpenPreviewMessageBox(AvatarItemModel itemModel)
    {
        // Defaults to true, and only the payment branch recomputes it, so collection items always
        // leave it true.
        this.IsPaymentNotEnough = true;
        this.selectedItemModel = itemModel;

        if(itemModel.CharacterData.UnlockType == CharacterUnlockType.Payment)
        {
            this.EnablePaymentState = true;
            this.EnableCollectionState = false;
            this.TipText = Localization.Instance.Get(9); //目前是付錢解鎖

            PlayerCharacter player = PlayerCharacter.Instance;
            string costfmt = Localization.Instance.Get(11);
            // Both texts get the same arguments, the player's diamonds and then the price, under
            // different localized formats.
            this.ConditionFormatText = string.Format(costfmt, player.Diamond, itemModel.Paymeny.Price);
            string fmt = Localization.Instance.Get(12);
            this.PriceFormatText = string.Format(fmt, player.Diamond, itemModel.Paymeny.Price);
            // For example, 80 diamonds against a price of 100 gives true.
            this.IsPaymentNotEnough = PlayerCharacter.Instance.Diamond < itemModel.Paymeny.Price;

        }
        else if(itemModel.CharacterData.UnlockType == CharacterUnlockType.Collection)
        {
            this.EnablePaymentState = false;
            this.EnableCollectionState = true;
            this.TipText = Localization.Instance.Get(8); //目前是集點解鎖
            this.ConditionFormatText = itemModel.AvatarMission.ItemDesc;
        }
        else
            return;

        // Reached only for Payment or Collection items; any other unlock type returns above
        // without opening, although selectedItemModel and IsPaymentNotEnough have already changed.
        // The full refresh is needed because ItemIcon, AssetName and IsAvatarItem have no setters
        // to notify.
        this.NotifyAllPropertiesChanged();
        // 開啟預覽面板
        MessageBoxManager.Instance.Open("PreviewMessagebox", new MessageBoxManager.MessageBoxArgs());
    }


    // 觀看影片收集角色
    private void ViewAdsCollectAvatar()
    {
        this.PlayButtonAudio();

        // Uses the stored model as-is and passes true as the last argument, where ClickBuyButton
        // passes false.
        ClientService.Instance.ServerService.BuyItem(this.selectedItemModel.ItemType, this.selectedItemModel.CharacterData.ItemID, true);
    }

    // 購買皮膚
    private void ClickBuyButton()
    {
        if (this.selectedItemModel == null)
            return;

        // Checks the model's own UnlockType, while OpenPreviewMessageBox checks
        // CharacterData.UnlockType. Only Payment items send a request.
        if (this.selectedItemModel.UnlockType == CharacterUnlockType.Payment)
        {
            ClientService.Instance.ServerService.BuyItem(this.selectedItemModel.ItemType, this.selectedItemModel.CharacterData.ItemID, false);
        }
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
