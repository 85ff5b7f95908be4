/*
 * Backs the main menu: button commands open message boxes, push screen states such as LevelPanel
 * and AvatarPanel, or request an endless level, whose successful reply loads the EndlessLevel
 * scene. It also runs the back-key exit flow, where pressEscapeKey blocks repeat presses until the
 * service provider reports back. It keeps a promoted-app list and the main-menu banner ad mutually
 * exclusive, checking again on the first frame and on every entry to MainMenuPanel. A mask message
 * box can be held open with an automatic timeout. Subscriptions made in Start are undone in
 * OnDestroy.
 */
using System;
using UnityEngine;
using System.Collections;
using Gravity.DataBinding;
using Gravity.Platform;
using Gravity.Platform.Android;
using Gravity.DontDance;

/// <summary>
/// 菜单视图模型
/// </summary>
public class MainMenuViewModel : BindableMonoBehaviour
{
    private const string BindingName = "MainMenuViewModel";

    public string newPlayerAvatarID = "Character_1";

    [SerializeField]
    private float maskTimeout = 10f;
    /// <summary>
    /// Non-null exactly while a mask is showing; StartMask uses it to ignore nested calls.
    /// </summary>
    private IEnumerator timeoutTask;
    /// <summary>
    /// Set by GameExit and cleared by either exit callback, so Escape does not restart the exit
    /// flow while one is pending.
    /// </summary>
    private bool pressEscapeKey;
    private ServiceProviderManager providerManager;
    private ScreenManagerEx screenManagerEx;

    #region Data Property
    public bool EnableFreeAdGacahbox
    {
        // Computed on every read from reward-video availability for the free gacha box ad scene;
        // nothing is stored or notified here.
        get
        {
            AdvertisementItem adItem = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.FreeGacahbox);
            return AdvertisementManager.Instance.IsRewardVideoAvailable(adItem.AdSceneID);
        }
    }

    private int challengeButton = 0;
    public int ChallengeButton
    {
        get { return challengeButton; }
        set { SetProperty(ref challengeButton, value); }
    }

    private int tutorialAvatarBtn;
    public int TutorialAvatarBtn
    {
        get { return tutorialAvatarBtn; }
        set { SetProperty(ref tutorialAvatarBtn, value); }
    }

    private ObservableList<PromoteAppItemModel> appItemList = new ObservableList<PromoteAppItemModel>();
    public ObservableList<PromoteAppItemModel> AppItemList
    {
        get { return appItemList; }
        set { SetProperty(ref appItemList, value); }
    }

    private bool enableAppItemList = false;
    public bool EnableAppItemList
    {
        get { return enableAppItemList; }
        set { SetProperty(ref enableAppItemList, value); }
    }

    private bool enableAvatarRedPoint;
    public bool EnableAvatarRedPoint
    {
        get { return enableAvatarRedPoint; }
        set { SetProperty(ref enableAvatarRedPoint, value); }
    }
    #endregion

    #region Command Property
    public ICommand StartGameCommand { get; private set; }
    public ICommand SettingsCommand { get; private set; }
    public ICommand RemoveAdsCommand { get; private set; }
    public ICommand AchievementCommand { get; private set; }
    public ICommand RateCommand { get; private set; }
    public ICommand EndlessModeCommand { get; private set; }
    public ICommand ChallengeModeCommand { get; private set; }
    public ICommand RaceModeCommand { get; private set; }
    public ICommand AvaterCommand { get; private set; }
    public ICommand RankCommand { get; private set; }
    public ICommand MoreGameCommand { get; private set; }
    public ICommand GachaboxCommand { get; private set; }
    public ICommand AdsGachaboxCommand { get; private set; }
    public ICommand DailyRewardCommand { get; private set; }
    public ICommand DailyMissionCommand { get; private set; }
    #endregion

    protected void Start()
    {
        // The stored key is set when the avatar panel is first opened, so the red point shows only
        // until then, across launches.
        EnableAvatarRedPoint = !GameSettingViewModel.PlayerPrefsGetBool("com.telletec.DisableAvatarRedPoint");
        EnableAppItemList = false;
        StartGameCommand = new RelayCommand(TapStartGame);
        SettingsCommand = new RelayCommand(OpenSettings);
        RemoveAdsCommand = new RelayCommand(OpenRemoveAds);
        ChallengeModeCommand = new RelayCommand(OpenChallengeMode);
        AvaterCommand = new RelayCommand(OpenAvatarPanel);
        RankCommand = new RelayCommand(OpenRankPanel);
        MoreGameCommand = new RelayCommand(OpenMoreGame);
        EndlessModeCommand = new RelayCommand(() => {
            AnalyticsManager.Instance.SendEvent("ClickEndlessMode");
            ClientService.Instance.ServerService.StartEndlessLevel("1");
        });
        GachaboxCommand = new RelayCommand(OpenGachabox);
        AdsGachaboxCommand = new RelayCommand(() => MessageBoxManager.Instance.Open("AdsGachaboxMessagebox"));
        DailyRewardCommand = new RelayCommand(() => {

            AnalyticsManager.Instance.SendEvent("button-QianDao");
            MessageBoxManager.Instance.Open("DailyRewardMessagebox");
        });
        DailyMissionCommand = new RelayCommand(() => MessageBoxManager.Instance.Open("DailyMissionMessagebox"));
        BindUtility.AddSource(this, BindingName);

        // The provider may be absent, so its exit callbacks are hooked only when it exists;
        // OnDestroy checks the same field before unhooking.
        providerManager = ServiceProviderManager.Instance;
        if (providerManager != null)
        {
            providerManager.OnGameExitComplete += OnGameExitComplete;
            providerManager.OnShowGameExitComplete += OnShowGameExitComplete;
        }

        ClientService.Instance.ReplyStartEndlessLevelEvent += OnReplyStartEndlessLevelEvent;

        screenManagerEx = ScreenManagerEx.Instance;
        screenManagerEx.RegisterStateEvent("MainMenuPanel", EnterMainMenu, ExitMainMenu);
        // The first promote-app fetch is deferred one frame by the coroutine; later fetches happen
        // on each MainMenuPanel entry.
        StartCoroutine(DelayStartGetGetPromoteApps());
    }

    protected void OnDestroy()
    {
        ClientService.Instance.ReplyStartEndlessLevelEvent -= OnReplyStartEndlessLevelEvent;

        if (screenManagerEx != null)
        {
            screenManagerEx.UnregisterStateEvent("MainMenuPanel", EnterMainMenu, ExitMainMenu);
        }

        if (providerManager != null)
        {
            providerManager.OnGameExitComplete -= OnGameExitComplete;
            providerManager.OnShowGameExitComplete -= OnShowGameExitComplete;
        }

        BindUtility.RemoveSource(this);
    }

    protected void Update()
    {
        // Where MenuAd serves the back key (it closes a box, goes back or exits when the key goes down), this key-up is the same press.
        if (Input.GetKeyUp(KeyCode.Escape) && !pressEscapeKey && MenuAd.Instance == null)
        {
            // During an active tutorial the back key does nothing on this screen.
            if (TutorialGuideManager.Instance.CheckTutorialEnabled())
            {
                return;
            }
            GameExit();
        }
    }

    private IEnumerator DelayStartGetGetPromoteApps()
    {
        // 等待一帧
        yield return null;
        GetPromoteApps();
    }

    private void EnterMainMenu()
    {
        GetPromoteApps();
    }

    private void ExitMainMenu()
    {
        // Leaving the menu swaps the visible promote list back to the banner; re-entering calls
        // GetPromoteApps, which finds the cached list and closes the banner again.
        if (enableAppItemList)
        {
            OpenBannerAds();
            EnableAppItemList = false;
        }
    }

    #region Click Method
    private void TapStartGame()
    {

    }

    private void OpenSettings()
    {
        MessageBoxManager.Instance.Open("SettingMessagebox");
        PlayButtonAudio();
    }

    private void OpenRemoveAds()
    {
        PlayButtonAudio();
    }

    private void OpenChallengeMode()
    {
        AnalyticsManager.Instance.SendEvent("ClickChallengeMode");

        // Incremented on every click, so each click produces a new bound value.
        ChallengeButton += 1;
        // LevelViewModel handles the LevelPanel state; its close button pops back here.
        ScreenManagerEx.Instance.PushState("LevelPanel");
        PlayButtonAudio();
    }

    private void OpenAvatarPanel()
    {
        AnalyticsManager.Instance.SendEvent("button-PiFu");

        TutorialAvatarBtn += 1;
        // Hides the red point now and persists the flag so Start keeps it hidden next time.
        EnableAvatarRedPoint = false;
        GameSettingViewModel.PlayerPrefsSetBool("com.telletec.DisableAvatarRedPoint", true);
        ScreenManagerEx.Instance.PushState("AvatarPanel");
        PlayButtonAudio();
    }

    private void OpenRankPanel()
    {
        PlayButtonAudio();
    }

    private void OpenMoreGame()
    {
        PlayButtonAudio();
    }

    private void OpenGachabox()
    {
        
    }
    #endregion

    #region Mask Task
    public void StartMask()
    {
        // Already masked: a second call neither reopens the box nor restarts the timer, so the
        // timeout counts from the first call.
        if (timeoutTask != null)
        {
            return;
        }

        MessageBoxManager.Instance.Open("MaskMessagebox");
        timeoutTask = TimeService.Instance.CreateScheduledAction(StopMaskTask,
                TimeSpan.FromSeconds(maskTimeout));
        // If nothing calls StopMaskTask first, the scheduled action calls it after maskTimeout
        // seconds (10 by default).
        TimeService.Instance.StartTask(timeoutTask);
    }

    public void StopMaskTask()
    {
        // A call with no active mask does nothing; clearing timeoutTask lets StartMask run again.
        if (timeoutTask != null)
        {
            MessageBoxManager.Instance.Close("MaskMessagebox");
            TimeService.Instance.StopTask(timeoutTask);
            timeoutTask = null;
        }
    }
    #endregion

    #region Private Method
    private void GameExit()
    {
        // 发送退出游戏广告
        OpenExitGameAd();
        // Hands the exit to the service provider, which answers through OnGameExitComplete or
        // OnShowGameExitComplete; until then pressEscapeKey keeps Update from calling this again.
        ServiceProviderManager.Instance.ExitGame();
        pressEscapeKey = true;
    }

    private void OnGameExitComplete(bool isExit)
    {
        // isExit true quits immediately; false cancels the exit and re-arms the back key.
        if (isExit)
        {
            Application.Quit();
        }
        pressEscapeKey = false;
    }

    /// <summary>
    /// The provider leaves the confirmation to the game, so ExitMessagebox asks the player, and
    /// only a Yes result quits.
    /// </summary>
    private void OnShowGameExitComplete()
    {
        pressEscapeKey = false;

        MessageBoxManager.MessageBoxArgs args = new MessageBoxManager.MessageBoxArgs();
        args.resultCallback = result =>
        {
            pressEscapeKey = false;
            if (result == MessageBoxResult.Yes)
            {
                Application.Quit();
            }
        };
        MessageBoxManager.Instance.Open("ExitMessagebox", args);
    }

    private void OnReplyStartEndlessLevelEvent(LevelResult result)
    {
        // Reply to the request sent by EndlessModeCommand; any other result leaves the menu as it
        // is.
        if (result == LevelResult.Success)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("EndlessLevel");
        }
    }

    /// <summary>
    /// 播放按钮音效
    /// </summary>
    private void PlayButtonAudio()
    {
        if (GameAudioManager.Instance)
        {
        }
    }

    private void OpenExitGameAd()
    {
        AdvertisementManager adManager = AdvertisementManager.Instance;
        AdvertisementItem adItem = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.ExitGame);
        adManager.ShowImmediately(adItem.AdSceneID, adItem.ItemAdsType);
    }
    #endregion

    #region Promote Method
    private void GetPromoteApps()
    {
        // Reuses the list already fetched instead of asking the provider again: shows it and
        // closes the banner.
        if (appItemList.Count > 0)
        {
            EnableAppItemList = true;
            CloseBannerAds();
            return;
        }

        WBServiceProvider.Instance.GetPromoteApps(OnGetPromoteApps);
    }

    private void OnGetPromoteApps(PromoteAppInfo apps)
    {
        // Each response replaces the whole list; ShowTargetApp is called once per received app.
        appItemList.Clear();
        foreach (AppInfo appInfo in apps.appInfoList)
        {
            PromoteAppItemModel appItem = new PromoteAppItemModel(appInfo);
            appItemList.Add(appItem);
            appItem.ShowTargetApp();
        }

        // List and banner are exclusive: with 3 apps the list shows and the banner closes; with 0
        // the list stays hidden and the banner opens.
        EnableAppItemList = appItemList.Count > 0;

        if (enableAppItemList)
        {
            CloseBannerAds();
        }
        else
        {
            OpenBannerAds();
        }
    }
    #endregion

    #region Banner Method
    private void OpenBannerAds()
    {
        // GlobalManager.loadBannerAd is the shared record of whether the banner is up, so opening
        // twice shows it once; with no AdvertisementManager nothing happens and the flag stays
        // unchanged.
        bool bannerShown = GlobalManager.Instance.loadBannerAd;
        AdvertisementManager manager = AdvertisementManager.Instance;
        if (manager != null && !bannerShown)
        {
            AdvertisementItem itemData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.MainMenuBanner);
            manager.ShowImmediately(itemData.AdSceneID, itemData.ItemAdsType);
            GlobalManager.Instance.loadBannerAd = true;
        }
    }

    private void CloseBannerAds()
    {
        bool bannerShown = GlobalManager.Instance.loadBannerAd;
        AdvertisementManager manager = AdvertisementManager.Instance;
        // Mirror of OpenBannerAds: closes only a banner recorded as shown, then clears the record.
        if (manager != null && bannerShown)
        {
            AdvertisementItem itemData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.MainMenuBanner);
            manager.CloseImmediately(itemData.AdSceneID);
            GlobalManager.Instance.loadBannerAd = false;
        }
    }
    #endregion
}
