/*
 * Drives the level-result panel shown in the GameOver screen state. On entering that state it
 * reads whether the selected level succeeded, plays the matching sound and requests the success or
 * failure ad. The next level goes through the server: LoadNextLevel asks ClientService to start
 * it, and OnReplyStartLevelEvent, on success, deselects the finished node, advances the selected
 * id, picks its page and reloads GameScene. Other buttons open the clue or help dialogs, replay
 * the level or choose another one, and CheckAdIsReady lets the clue dialog refresh IsReadyAD.
 */
using Gravity.DataBinding;
using UnityEngine;
using UnityEngine.SceneManagement;
using Gravity.DontDance;

public class LevelOverViewModel : BindableMonoBehaviour
{
    private const string BindingName = "LevelOverViewModel";
    
    public ICommand NextLevelCommand { get; private set; }

    public ICommand GetClueCommand { get; private set; }

    public ICommand ReplayCommand { get; private set; }

    public ICommand OtherLevelCommandFail1 { get; private set; }

    public ICommand OtherLevelCommandFail2 { get; private set; }

    public ICommand OtherLevelCommandSuccess { get; private set; }

    public ICommand HelpCommand { get; private set; }

    private bool isSuccess;
    public bool IsSuccess
    {
        get
        {
            return isSuccess;
        }
        set
        {
            SetProperty(ref isSuccess, value, "IsSuccess");
        }
    }

    private bool isPassed;
    public bool IsPassed
    {
        get
        {
            return isPassed;
        }
        set
        {
            SetProperty(ref isPassed, value, "IsPassed");
        }
    }

    private FailResult curFailResult;
    public FailResult CurFailResult
    {
        get
        {
            return curFailResult;
        }
        set
        {
            SetProperty(ref curFailResult, value, "CurFailResult");
        }
    }

    private SuccessResult curSuccessResult;
    public SuccessResult CurSuccessResult
    {
        get
        {
            return curSuccessResult;
        }
        set
        {
            SetProperty(ref curSuccessResult, value, "CurSuccessResult");
        }
    }


    /// <summary>
    /// Uses the same test as InGameViewModel.IsReadyAD: no network or no GetClue ad item gives
    /// false.
    /// </summary>
    public bool IsReadyAD
    {
        get
        {
            switch (Application.internetReachability)
            {
                case NetworkReachability.NotReachable:
                    return false;
            }

            var adItem = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.GetClue);
            if (adItem != null)
            {
                return AdvertisementManager.Instance.IsRewardVideoAvailable(adItem.AdSceneID);
            }

            return false;
        }
    }

    /// <summary>
    /// The three other-level commands share one handler. The GameOver state is tied to OnEnterPanel
    /// and OnExitPanel here, and OnDestroy must unregister the same pair.
    /// </summary>
    void Start()
    {
        NextLevelCommand = new RelayCommand(LoadNextLevel);
        GetClueCommand = new RelayCommand(GetClue);
        ReplayCommand = new RelayCommand(Replay);

        OtherLevelCommandFail1 = new RelayCommand(SelectOtherLevel);
        OtherLevelCommandFail2 = new RelayCommand(SelectOtherLevel);
        OtherLevelCommandSuccess = new RelayCommand(SelectOtherLevel);

        HelpCommand = new RelayCommand(PopHelp);

        ClientService.Instance.ReplyStartLevelEvent += OnReplyStartLevelEvent;

        BindUtility.AddSource(this, BindingName);

        ScreenStates.RegisterStateEvent("GameOver", OnEnterPanel, OnExitPanel);
    }

    void OnDestroy()
    {
        ClientService.Instance.ReplyStartLevelEvent -= OnReplyStartLevelEvent;

        BindUtility.RemoveSource(this);

        ScreenStates.UnregisterStateEvent("GameOver", OnEnterPanel, OnExitPanel);
    }

    void OnEnterPanel()
    {
        IsSuccess = GameController.Instance.selectedLevelData.isSuccess;

        if (IsSuccess)
        {
            PlayAudio("Successful");

            WatchAD(AdCategory.LevelSuccess);
        }
        else
        {
            PlayAudio("Fail");

            WatchAD(AdCategory.LevelFailed);
        }
    }

    void OnExitPanel()
    {

    }

    /// <summary>
    /// Replies other than Success are ignored. The lookup expects LevelNodeModelDic to hold a node
    /// for the current level id.
    /// </summary>
    private void OnReplyStartLevelEvent(LevelResult result)
    {
        if (result == LevelResult.Success)
        {
            var curLevel = GameController.Instance.selectedLevelData.levelId;
            GameStateManager.Instance.LevelNodeModelDic[curLevel].IsSelected = false;

            // The reply carries no level id, so the next level is the current id plus one, which
            // matches the id that LoadNextLevel sent.
            GameController.Instance.selectedLevelData.levelId++;
            var nextLevel = GameController.Instance.selectedLevelData.levelId;

            // Nine levels per page: ids up to 9 give page 0, 10 to 18 give page 1, and 19 to 27
            // give page 2, so a next level of 10 sets page 1. Above 27, curPageNum keeps its old
            // value.
            if (nextLevel <= 9)
            {
                GameController.Instance.curPageNum = 0;
            }
            else if (nextLevel > 9 && nextLevel <= 18)
            {
                GameController.Instance.curPageNum = 1;
            }
            else if (nextLevel > 18 && nextLevel <= 27)
            {
                GameController.Instance.curPageNum = 2;
            }

            SceneManager.LoadScene("GameScene");
        }
    }

    private void LoadNextLevel()
    {
        // The level whose id equals the number of clue records counts as the last one, for example
        // id 27 with 27 records; there the button returns to MainMenu instead of starting a level.
        if (GameController.Instance.selectedLevelData.levelId == GameDataSet.Instance.clueDataDic.Keys.Count)
        {
            SceneManager.LoadScene("MainMenu");
            return;
        }
        // Only sends the request; the scene changes later, in OnReplyStartLevelEvent.
        ClientService.Instance.ServerService.StartLevel(GameController.Instance.selectedLevelData.levelId + 1);
    }

    private void GetClue()
    {
        AnalyticsManager.Instance.SendEvent("Game_Tishi");

        MessageBoxManager.Instance.Open("ClueMessagebox", new MessageBoxManager.MessageBoxArgs());
        PlayAudio("Button");
    }

    private void Replay()
    {
        // Reloads GameScene for the same selected level, since levelId is left unchanged.
        SceneManager.LoadScene("GameScene");
        PlayAudio("Button");
    }

    private void SelectOtherLevel()
    {
        GameController.Instance.SelectOtherLevel();
        PlayAudio("Button");
    }

    private void PopHelp()
    {
        // Init after Open resets the help dialog to page 0, so HelpBoxViewModel.Instance must be
        // findable at this point.
        MessageBoxManager.Instance.Open("HelpMessagebox", new MessageBoxManager.MessageBoxArgs());
        HelpBoxViewModel.Instance.Init();
        PlayAudio("Button");
    }
    
    private void PlayAudio(string audioName)
    {
        GameAudioManager.SingleAudio(audioName);
    }

    private void WatchAD(AdCategory adCategory)
    {
        AdvertisementViewModel.PlayAd(adCategory);
    }
    public void CheckAdIsReady()
    {
        NotifyPropertyChanged(nameof(IsReadyAD));
    }
}
