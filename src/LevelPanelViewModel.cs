/*
 * Drives the level-selection screen. It takes the level node and page lists from GameStateManager,
 * gives each node a click command, and tracks one selected level in selectId, where 0 means none.
 * A first click on an unlocked node selects it and deselects the previous one. A second click on
 * the already selected node asks the server service to start that level. When the start reply
 * reports success, the chosen id and the current scroll page are stored on GameController and the
 * game scene is loaded, so BackToSelectedLevel can restore both later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Gravity.DataBinding;
using Gravity.DontDance;
using DG.Tweening;
using Gravity.DataBinding.NetGUI;
using UnityEngine.UI.Extensions;


public class LevelPanelViewModel : BindableMonoBehaviour
{
    private const string BindingName = "LevelPanelViewModel";
    private static LevelPanelViewModel instance;
    /// <summary>
    /// Finds the component in the scene on first access. OnDestroy clears the cached reference, so
    /// the next access searches again.
    /// </summary>
    public static LevelPanelViewModel Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(LevelPanelViewModel)) as LevelPanelViewModel;
            }
            return instance;
        }
    }

    private GameStateManager gameStateManager;

    //ScrollView
    private ObservableList<LevelNodeModel> levelNodeList;
    private ObservableList<LevelPageModel> levelPageList;

    public PaginationManager pageManager;
    public HorizontalScrollSnap horizontalScrollSnap;

    //当前选中的选项ID
    public int selectId = 0;

    public ICommand ReturnCommand
    {
        get;
        private set;
    }

    public ObservableList<LevelNodeModel> LevelNodeList
    {
        get { return levelNodeList; }
    }

    public ObservableList<LevelPageModel> LevelPageList
    {
        get
        {
            return levelPageList;
        }
    }

    void Start()
    {
        // LoadData runs first so every node has its click command before the binding source and
        // state events are registered.
        LoadData();
        RegisterEvent();

    }

    void OnDestroy()
    {
        instance = null;
        UnRegisterEvent();
    }

    void RegisterEvent()
    {
        BindUtility.AddSource(this, LevelPanelViewModel.BindingName);
        ReturnCommand = new RelayCommand(ReturnButton);

        ScreenStates.RegisterStateEvent("ChooseLevel", OnEnterPanel, OnExitPanel);
        ClientService.Instance.ReplyStartLevelEvent += OnReplyStartLevelEvent;
    }

    void UnRegisterEvent()
    {
        BindUtility.RemoveSource(this);
        ScreenStates.UnregisterStateEvent("ChooseLevel", OnEnterPanel, OnExitPanel);
        ClientService.Instance.ReplyStartLevelEvent -= OnReplyStartLevelEvent;
    }

    void OnEnterPanel()
    {
        OnEnterChooseLevel();
    }

    void OnExitPanel()
    {
        // Resets only the id and start page, not the nodes' IsSelected flags. The next entry
        // clears those flags through OnEnterChooseLevel, unless BackToSelectedLevel has set
        // selectId again in the meantime.
        selectId = 0;
        horizontalScrollSnap.StartingScreen = 0;
    }

    void ReturnButton()
    {
        PlayAudio("Button");
        ScreenManagerEx.Instance.PopState();
    }
    
    
    public void LoadData()
    {
        levelNodeList = GameStateManager.Instance.LevelNodeModelList;
        levelPageList = GameStateManager.Instance.LevelPageModelList;
        // Each assignment overwrites any click command set earlier on the same node object.
        foreach(var item in levelNodeList){

            // The lambda captures the loop's own item, so each command acts on the node it was
            // attached to.
            item.ClickCommand = new RelayCommand(
                () =>
                {
                    OnClickLevelNodeModel(item);
                }
                );
        }
        
        
    }



    public void OnEnterChooseLevel()
    {
        // With a remembered level, only that node is marked selected; with none, every node is
        // cleared.
        if (selectId != 0)
        {
            GameStateManager.Instance.LevelNodeModelDic[selectId].IsSelected = true;
        }
        else
        {
            foreach (var nodemodel in LevelNodeList)
            {
                nodemodel.IsSelected = false;
            }
        }
    }


    public void BackToSelectedLevel()
    {
        GameController.LevelState chosedLevelData = GameController.Instance.selectedLevelData;

        // A levelId of 0 means no level was chosen yet, so nothing is restored.
        if (chosedLevelData.levelId == 0) { return; }

        selectId = chosedLevelData.levelId;
        // Makes the scroll snap open on the page that was current when the level was started.
        horizontalScrollSnap.StartingScreen = GameController.Instance.curPageNum;
    }

    void OnClickLevelNodeModel(LevelNodeModel levelNodeModel)
    {
        // Locked nodes ignore clicks and play no sound.
        if (levelNodeModel.CurLevelUnlockState == LevelUnlockState.Lock) { return; }

        PlayAudio("Button");
        
        if (!levelNodeModel.IsSelected)
        {
            levelNodeModel.IsSelected = true;

            // Example: with selectId 3, clicking unselected node 7 selects node 7, deselects node
            // 3 and sets selectId to 7.
            if (selectId != 0)
            {
                GameStateManager.Instance.LevelNodeModelDic[selectId].IsSelected = false;
            }

            selectId = levelNodeModel.Index;
        }
        else
        {
            // This only sends the request; the scene changes later, in OnReplyStartLevelEvent.
            ClientService.Instance.ServerService.StartLevel(levelNodeModel.Index);
        }
    }

    private void OnReplyStartLevelEvent(LevelResult result)
    {
        if (result == LevelResult.Success)
        {
            // selectId equals the started node's Index, because a start is only requested for the
            // node that is already selected. Any result other than Success leaves the screen as it
            // is.
            GameController.Instance.selectedLevelData.levelId = selectId;
            GameController.Instance.curPageNum = horizontalScrollSnap.CurrentPage;
            SceneManager.LoadScene("GameScene");
        }
    }

    void PlayAudio(string name)
    {
        GameAudioManager.SingleAudio(name);
    }
}
