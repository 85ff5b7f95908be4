/*
 * Fills the level-begin message box for one level and starts that level. ReadyStartGame stores the
 * chosen LevelItemModel, sets the bound chapter name, index, task text and reward line, then
 * queues the box; StartGame sends a start request for the stored level, and
 * OnReplyStartStoryLevelEvent, subscribed in Start, handles the server reply. On success it
 * records the level in GlobalManager so the level panel can reopen it later, saves the
 * screen-state memento when no tutorial is running, and loads the StoryLevel scene.
 */
using UnityEngine;
using Gravity.DataBinding;
using Gravity.DontDance;

public class LevelBeginViewModel : BindableMonoBehaviour
{
    private const string BindingName = "LevelBeginViewModel";

    private LevelItemModel selectedLevelItem;

    #region Data Property
    private string levelChapterName;
    public string LevelChapterName
    {
        get { return levelChapterName; }
        set { SetProperty(ref levelChapterName, value); }
    }

    private int levelIndex;
    public int LevelIndex
    {
        get { return levelIndex; }
        set { SetProperty(ref levelIndex, value); }
    }

    private string taskDesc;
    public string TaskDesc
    {
        get { return taskDesc; }
        set { SetProperty(ref taskDesc, value); }
    }

    private string rewardDescription;
    public string RewardDescription
    {
        get { return rewardDescription; }
        set { SetProperty(ref rewardDescription, value); }
    }

    private int clickCount;
    public int ClickCount
    {
        get { return clickCount; }
        set { SetProperty(ref clickCount, value); }
    }
    #endregion

    #region Command Property
    public ICommand CloseCommand { get; private set; }
    public ICommand StartGameCommand { get; private set; }
    #endregion

    protected void Start()
    {
        CloseCommand = new RelayCommand(CloseMessagebox);
        StartGameCommand = new RelayCommand(StartGame);
        BindUtility.AddSource(this, BindingName);

        ClientService.Instance.ReplyStartStoryLevelEvent += OnReplyStartStoryLevelEvent;
    }

    protected void OnDestroy()
    {
        ClientService.Instance.ReplyStartStoryLevelEvent -= OnReplyStartStoryLevelEvent;
        BindUtility.RemoveSource(this);
    }

    public void ReadyStartGame(LevelItemModel levelItem)
    {
        selectedLevelItem = levelItem;

        // Expects the level's chapter ID to be a key of LevelChapterDic; a missing key throws
        // KeyNotFoundException.
        LevelChapterName = GameStateManager.Instance.LevelChapterDic[levelItem.ChapterID].ChapterName;
        LevelIndex = levelItem.LevelIndex;
        TaskDesc = levelItem.NestLevelData.LevelTaskDescription;

        string template = Localization.Instance.Get(27);
        // Only the first reward is shown, so the level needs at least one entry in LevelRewards.
        // The template receives the diamond icon name as argument 0 and the amount as argument 1.
        Reward reward = levelItem.NestLevelData.LevelRewards[0];
        string currencyIcon = PlayerCharacter.ConvertCurrenyTypeToIconName(CurrencyType.Diamond);
        RewardDescription = string.Format(template, currencyIcon, reward.Amount);

        MessageBoxManager.Instance.PendingOpen("LevelBeginMessagebox", new MessageBoxManager.MessageBoxArgs());
    }

    private void CloseMessagebox()
    {
        PlayButtonAudio();
        MessageBoxManager.Instance.ClosePending("LevelBeginMessagebox");
    }

    private void StartGame()
    {
        // Relies on ReadyStartGame having set selectedLevelItem; the scene change waits for the
        // reply event rather than happening here.
        AnalyticsManager.Instance.SendEvent("button-XuanGuan-KaiShi");

        PlayButtonAudio();

        // 请求开始游戏
        ClientService.Instance.ServerService.StartStoryLevel(selectedLevelItem.LevelID);
    }

    private void OnReplyStartStoryLevelEvent(LevelResult result)
    {
        if (result != LevelResult.Success)
        {
            return;
        }

        ClickCount += 1;

        // 进入游戏之后自动打开该关卡节点的页面
        GlobalManager.LevelData levelData = GlobalManager.Instance.levelData;
        levelData.lastLevelID = selectedLevelItem.LevelID;
        levelData.isNeedOpen = true;
        // Read by LevelViewModel on entering LevelPanel: isNeedOpen triggers auto-selection, and
        // with isSuccess false it targets lastLevelID itself rather than the next level.
        levelData.isSuccess = false;

        ScreenManagerEx.StateMemento curStateMemento = ScreenManagerEx.Instance.GetStateMemento();
        curStateMemento.stateList.Reverse();
        if (!TutorialGuideManager.Instance.CheckTutorialEnabled())
        {
            GlobalManager.Instance.StateMementtoSave.SetData(curStateMemento);
        }

        UnityEngine.SceneManagement.SceneManager.LoadScene("StoryLevel");
    }

    private void PlayButtonAudio()
    {
        if (GameAudioManager.Instance)
        {
        }
    }
}
