/*
 * Drives the level selection panel. LoadData gives every level node a SelectCommand that, for
 * unlocked nodes, hands the node to LevelBeginViewModel through InstanceManager. Entering
 * LevelPanel starts a timed coroutine that picks a target level from GlobalManager.levelData, may
 * move the scroll snap one chapter ahead with a fast transition, selects that node to reopen its
 * begin box, and then restores the normal scroll speed.
 */
using UnityEngine;
using System.Collections;
using Gravity.DataBinding;
using Gravity.Platform;
using Gravity.DontDance;
using System.Collections.Generic;
using UnityEngine.UI.Extensions;

/// <summary>
/// 关卡面板视图模型
/// </summary>
public class LevelViewModel : BindableMonoBehaviour
{
    private const string BindingName = "LevelViewModel";

    #region Data Property
    private GameStateManager gameStateManager;

    public ObservableList<LevelChapterModel> LevelChapterList
    {
        // gameStateManager is assigned in Start, so reading this earlier dereferences null.
        get { return gameStateManager.LevelChapterList; }
    }
    
    public HorizontalScrollSnap scrollSnap;
    #endregion

    #region Command Property
    public ICommand LeftSwitchCommand { get; private set; }
    public ICommand RightSwitchCommand { get; private set; }
    public ICommand CloseCommand { get; private set; }
    #endregion

    protected void Start()
    {
        gameStateManager = GameStateManager.Instance;

        LeftSwitchCommand = new RelayCommand(ClickLeftButton);
        RightSwitchCommand = new RelayCommand(ClickRightButton);
        CloseCommand = new RelayCommand(CloseCurrentPanel);
        LoadData();
        BindUtility.AddSource(this, BindingName);
        ScreenStates.RegisterStateEvent("LevelPanel", OnEnterPanel, OnExitPanel);
    }

    protected void OnDestroy()
    {
        ScreenStates.UnregisterStateEvent("LevelPanel", OnEnterPanel, OnExitPanel);
        BindUtility.RemoveSource(this);
    }

    #region 界面生命周期
    /// <summary>
    /// 进入页面调用
    /// </summary>
    private void OnEnterPanel()
    {
        StartCoroutine(DelayExecuteOpenScreen());
    }

    IEnumerator DelayExecuteOpenScreen()
    {
        // 防止太快
        yield return new WaitForRealSeconds(0.4F);

        int levelNodeCount = gameStateManager.LevelNodeList.Count;
        // Next level after the last one played, clamped to the node count: last 5 of 20 gives 6,
        // last 20 gives 20, last 0 gives 1.
        int targetLevelId = Mathf.Clamp(GlobalManager.Instance.levelData.lastLevelID + 1, 1, levelNodeCount);

        // When isSuccess is false the last ID is used unclamped; only the upper bound is checked
        // again before selection.
        if (!GlobalManager.Instance.levelData.isSuccess)
        {
            // 如果上一个关卡未成功则停留在当前关卡
            targetLevelId = GlobalManager.Instance.levelData.lastLevelID;
        }

        GlobalManager.LevelData levelData = GlobalManager.Instance.levelData;
        // Copied before isNeedOpen is cleared below, so the selection step after the wait still
        // runs for this visit while the flag is consumed once per request.
        bool doSelectLevelId = levelData.isNeedOpen;
        // 判断是否需要跳转至下一个章节
        if (scrollSnap != null && levelData != null && levelData.isNeedOpen)
        {
            LevelData curData = Gravity.DontDance.GameDataSet.Instance.GetLevelData(targetLevelId);

            levelData.isNeedOpen = false;
            // Near-instant transition while moving to another chapter; set back to 7.5 at the end.
            scrollSnap.transitionSpeed = 200;

            // Advances one screen for any target chapter after the first.
            if (curData != null && curData.ChapterID > 1)
            {
                scrollSnap.NextScreen();
            }
        }

        yield return new WaitForRealSeconds(0.12F);
        if (doSelectLevelId)
        {
            // TryGetValue skips IDs absent from LevelNodeDic; executing SelectCommand runs the
            // handler set in LoadData, just as a tap would.
            if (targetLevelId <= levelNodeCount && gameStateManager.LevelNodeDic.TryGetValue(targetLevelId, out LevelItemModel levelItem))
            {
                levelItem.SelectCommand.Execute();
            }
        }

        yield return new WaitForRealSeconds(0.2F);
        if (scrollSnap != null)
        {
            scrollSnap.transitionSpeed = 7.5F;
        }
    }

    /// <summary>
    /// 退出页面调用
    /// </summary>
    private void OnExitPanel()
    {
    }
    #endregion

    #region Click Method
    private void ClickLeftButton()
    {
        AnalyticsManager.Instance.SendEvent("ClickClassicMode");

        PlayButtonAudio();
    }

    private void ClickRightButton()
    {
        AnalyticsManager.Instance.SendEvent("ClickSpeedMode");

        PlayButtonAudio();
    }

    /// <summary>
    /// PopState returns to the state that pushed LevelPanel, such as the main menu's challenge-mode
    /// button.
    /// </summary>
    private void CloseCurrentPanel()
    {
        // 返回到上一级状态
        ScreenManagerEx.Instance.PopState();
        PlayButtonAudio();
    }
    #endregion

    #region Private Method
    private void OnClickLevelNode(LevelItemModel levelNode)
    {
        if (Gravity.DontDance.ClientService.Instance == null)
        {
            return;
        }

        if (levelNode.ItemUnlockState == LevelUnlockState.Lock)
        {
            return;
        }

        // Counted only for nodes that pass both checks: unlocked and with a running ClientService.
        levelNode.ClickCount += 1;

        InstanceManager.Instance.levelBegin.ReadyStartGame(levelNode);
    }

    private void LoadData()
    {
        foreach (LevelItemModel levelNode in gameStateManager.LevelNodeList)
        {
            // The foreach variable is fresh on each iteration in C# 5 and later, so each lambda
            // captures its own node.
            levelNode.SelectCommand = new RelayCommand(() =>
            {
                OnClickLevelNode(levelNode);
            });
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
    #endregion
}
