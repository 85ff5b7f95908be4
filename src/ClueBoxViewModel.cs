/*
 * Keeps the state of the clue dialog for the selected level: the three clue texts, which of them
 * are revealed, and how far ClueIndex has advanced. Start resets that state, builds the commands,
 * loads the texts through RefreshClue, subscribes to ad replies and registers the object as a
 * binding source under BindingName. OnDestroy undoes the subscription and the registration. A show
 * command on a hidden clue calls WatchAD, and a finished GetClue ad reply reveals the clue that
 * ClueIndex picks. UnlockClue is called when the dialog is opened from the game screen, and it
 * moves ClueIndex on by one only after a reveal has set canUnLock.
 */
using Gravity.DataBinding;
using UnityEngine;
using DG.Tweening;
using Gravity.DontDance;

public class ClueBoxViewModel : BindableMonoBehaviour
{ 
    private const string BindingName = "ClueBoxViewModel";

    private static ClueBoxViewModel instance;

    /// <summary>
    /// Finds the first active ClueBoxViewModel in the scene on first use and caches it. It is null
    /// when none exists, and it searches again on the next read.
    /// </summary>
    public static ClueBoxViewModel Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(ClueBoxViewModel)) as ClueBoxViewModel;
            }
            return instance;
        }
    }

    public ClueBoxViewModel()
    {

    }

    public ICommand QuitCommand { get; private set; }
    public ICommand ShowClue1Command { get; private set; }
    public ICommand ShowClue2Command { get; private set; }
    public ICommand ShowClue3Command { get; private set; }

    /// <summary>
    /// ShowClue1 and ShowClue2 set this flag. Start and a successful UnlockClue clear it, so
    /// ClueIndex advances at most once per reveal.
    /// </summary>
    private bool canUnLock = false;

    /// <summary>
    /// Zero-based index of the clue that an ad reply reveals: 0, 1 and 2 map to clues 1 to 3, and
    /// any other value reveals nothing.
    /// </summary>
    private int clueIndex;
    public int ClueIndex
    {
        get
        {
            return clueIndex;
        }
        set
        {
            SetProperty(ref clueIndex, value, "ClueIndex");
        }
    }

    private string clue1;
    public string Clue1
    {
        get
        {
            return clue1;
        }
        set
        {
            SetProperty(ref clue1, value, "Clue1");
        }
    }

    private string clue2;
    public string Clue2
    {
        get
        {
            return clue2;
        }
        set
        {
            SetProperty(ref clue2, value, "Clue2");
        }
    }

    private string clue3;
    public string Clue3
    {
        get
        {
            return clue3;
        }
        set
        {
            SetProperty(ref clue3, value, "Clue3");
        }
    }

    private bool isShowClue1;
    public bool IsShowClue1
    {
        get
        {
            return isShowClue1;
        }
        set
        {
            SetProperty(ref isShowClue1, value, "IsShowClue1");
        }
    }

    private bool isShowClue2;
    public bool IsShowClue2
    {
        get
        {
            return isShowClue2;
        }
        set
        {
            SetProperty(ref isShowClue2, value, "IsShowClue2");
        }
    }

    private bool isShowClue3;
    public bool IsShowClue3
    {
        get
        {
            return isShowClue3;
        }
        set
        {
            SetProperty(ref isShowClue3, value, "IsShowClue3");
        }
    }

    void Start()
    {
        ClueIndex = 0;
        IsShowClue1 = false;
        IsShowClue2 = false;
        IsShowClue3 = false;

        canUnLock = false;

        QuitCommand = new RelayCommand(Quit);

        // Each show command does nothing once its own clue is shown; otherwise WatchAD runs
        // ShowClue1, ShowClue2 and ShowClue3, which reveals every clue still hidden.
        ShowClue1Command = new RelayCommand(() =>
        {
            if (IsShowClue1 == false)
            {
                WatchAD();
            }
        });

        ShowClue2Command = new RelayCommand(() =>
        {
            if (IsShowClue2 == false)
            {
                WatchAD();
            }
        });

        ShowClue3Command = new RelayCommand(() =>
        {
            if (IsShowClue3 == false)
            {
                WatchAD();
            }
        });

        // GameController's selected level must already be set when Start runs, because its id
        // picks the clue texts.
        RefreshClue(GameController.Instance.selectedLevelData.levelId);

        ClientService.Instance.ReplyViewAdEvent += OnReplyViewAdEvent;

        BindUtility.AddSource(this, BindingName);
    }

    void OnDestroy()
    {
        ClientService.Instance.ReplyViewAdEvent -= OnReplyViewAdEvent;

        BindUtility.RemoveSource(this);
    }

    /// <summary>
    /// Only a finished ad of category GetClue has an effect; other results and other categories
    /// change nothing.
    /// </summary>
    private void OnReplyViewAdEvent(ViewAdResult result, ViewAdReplyMessage replyMsg)
    {
        if (result == ViewAdResult.Finished)
        {
            if (replyMsg.Category == AdCategory.GetClue)
            {
                switch (ClueIndex)
                {
                    case 0:
                        ShowClue1();
                        break;
                    case 1:
                        ShowClue2();
                        break;
                    case 2:
                        ShowClue3();
                        break;
                    default:
                        break;
                }
            }
        }
    }

    private void WatchAD()
    {
        ShowClue1();
        ShowClue2();
        ShowClue3();
    }

    /// <summary>
    /// Closing the dialog asks whichever in-game and level-over view models exist to raise
    /// IsReadyAD again, so their ad state is read anew.
    /// </summary>
    private void Quit()
    {
        MessageBoxManager.Instance.Close("ClueMessagebox", true);
        PlayAudio("Button");

        if (InstanceManager.Instance != null)
        {
            InstanceManager.Instance.inGameModel?.CheckAdIsReady();
            InstanceManager.Instance.levelOverViewModel?.CheckAdIsReady();
        }
    }

    /// <summary>
    /// Copies the first, second and third clue of the level's record into the bound text
    /// properties.
    /// </summary>
    public void RefreshClue(int level)
    {
        Clue1 = GameDataSet.Instance.GetClueDataByLevel(level).firstClue;
        Clue2 = GameDataSet.Instance.GetClueDataByLevel(level).secondClue;
        Clue3 = GameDataSet.Instance.GetClueDataByLevel(level).thirdClue;
    }

    private void ShowClue1()
    {
        if (!IsShowClue1)
        {
            IsShowClue1 = true;
            canUnLock = true;
            PlayAudio("Button");
        }
    }

    private void ShowClue2()
    {
        if (!IsShowClue2)
        {
            IsShowClue2 = true;
            canUnLock = true;
            PlayAudio("Button");
        }
    }

    /// <summary>
    /// Unlike the first two reveals, this one leaves canUnLock unchanged, so on its own it does not
    /// let UnlockClue advance.
    /// </summary>
    private void ShowClue3()
    {
        if (!IsShowClue3)
        {
            IsShowClue3 = true;
            PlayAudio("Button");
        }
    }

    /// <summary>
    /// Example with clueNum 3: after a reveal with ClueIndex 0, 0 + 1 &lt;= 3 holds, so ClueIndex
    /// becomes 1 and canUnLock is cleared, and a second call without a new reveal returns early.
    /// The level comes from LevelFrame's current level, not from the GameController level that
    /// RefreshClue used.
    /// </summary>
    public void UnlockClue()
    {
        if (!canUnLock)
        {
            return;
        }

        var clueNum = GameDataSet.Instance.GetClueDataByLevel(LevelFrame.Instance.currentLevel).clueNum;
        if (ClueIndex + 1 <= clueNum)
        {
            ClueIndex++;
            canUnLock = false;
        }
    }

    private void PlayAudio(string audioName)
    {
        GameAudioManager.SingleAudio(audioName);
    }
}
