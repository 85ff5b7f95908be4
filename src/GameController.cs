using DG.Tweening;
using Gravity.DontDance;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Kept across scene loads: the level chosen in the menu and the state of the level being played.
/// A level ends once, by LevelFail or LevelSuccess; the "GameOver" screen follows after a delay
/// that lets the level's last animation play.
/// </summary>
public class GameController : MonoBehaviour
{
    public class LevelState
    {
        public int levelId;
        public bool isSuccess;
    }

    public LevelState selectedLevelData = new LevelState();
    public int curPageNum;
    public float successDelay = 2.5f;

    bool isStart;
    bool isEnd;
    Sequence gameOverSeq;

    private static GameController instance;
    public static GameController Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType<GameController>();
                if (!instance)
                {
                    instance = new GameObject("GameController").AddComponent<GameController>();
                }
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public bool IsStart()
    {
        return isStart;
    }

    public bool IsEnd()
    {
        return isEnd;
    }

    /// <summary>
    /// Called by the level when its scene wakes up.
    /// </summary>
    public void LevelStart()
    {
        gameOverSeq?.Kill();
        isStart = true;
        isEnd = false;
        selectedLevelData.isSuccess = false;
    }

    public void LevelFail(FailResult result, float delay = 0f)
    {
        if (isEnd)
        {
            return;
        }
        isEnd = true;
        selectedLevelData.isSuccess = false;
        InstanceManager.Instance.levelOverViewModel.CurFailResult = result;
        GameOver(delay);
    }

    /// <summary>
    /// Saves the win (the next level unlocks) and shows the game-over screen.
    /// </summary>
    public void LevelSuccess(SuccessResult result)
    {
        if (isEnd)
        {
            return;
        }
        isEnd = true;
        selectedLevelData.isSuccess = true;
        InstanceManager.Instance.levelOverViewModel.CurSuccessResult = result;
        ClientService.Instance.ServerService.EndLevel(selectedLevelData.levelId);
        GameOver(successDelay);
    }

    /// <summary>
    /// Shows the level's closing performance, then wins.
    /// </summary>
    public void ShowPerformance()
    {
        var performance = InstanceManager.Instance.performance;
        if (performance != null)
        {
            performance.SetActive(true);
        }
        LevelSuccess(SuccessResult.Normal);
    }

    /// <summary>
    /// Back to the main menu, on the level choice.
    /// </summary>
    public void SelectOtherLevel()
    {
        var memento = GlobalManager.Instance.StateMementtoSave;
        memento.Reset();
        memento.stateList.Add(ScreenStates.MainMenu);
        memento.stateList.Add(ScreenStates.ChooseLevel);
        SceneManager.LoadScene("MainMenu");
    }

    void GameOver(float delay)
    {
        gameOverSeq = ToolHelper.DelayCallBack(() => ScreenManagerEx.Instance.ChangeState(ScreenStates.GameOver), delay);
    }
}
