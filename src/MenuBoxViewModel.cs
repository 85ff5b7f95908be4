/*
 * In-game menu box view model. Start creates commands for replaying, choosing another level,
 * opening settings or help, closing the menu and collecting a coin. It also starts a coroutine
 * that waits for LevelFrame to exist and shows the coin button only on level 25. Most commands
 * play the button sound after their action. The coin command plays no sound and hides the button
 * before asking LevelFrame for the coin item message box.
 */
using UnityEngine;
using System.Collections;
using Gravity.DataBinding;
using Gravity.DataBinding.NetGUI;
using UnityEngine.SceneManagement;
using Gravity.DontDance;

public class MenuBoxViewModel : BindableMonoBehaviour {

    private const string BindingName = "MenuBoxViewModel";

    public ICommand ReplayCommand
    {
        get;
        private set;
    }

    public ICommand OtherLevelCommand
    {
        get;
        private set;
    }

    public ICommand SettingCommand
    {
        get;
        private set;
    }

    public ICommand HelpCommand
    {
        get;
        private set;
    }

    public ICommand QuitCommand
    {
        get;
        private set;
    }


    public ICommand GetCoinCommand
    {
        get;
        private set;
    }

    private bool isShowCoin = false;
    public bool IsShowCoin
    {
        get { return isShowCoin; }
        set
        {
            // SetProperty stores the value and notifies the bound view, so the coin button's
            // visibility follows this flag.
            SetProperty(ref isShowCoin, value);
        }
    }

    void Start()
    {
        ReplayCommand = new RelayCommand(Replay);
        OtherLevelCommand = new RelayCommand(SelectOtherLevel);
        SettingCommand = new RelayCommand(PopSetting);
        HelpCommand = new RelayCommand(PopHelp);
        QuitCommand = new RelayCommand(Quit);
        GetCoinCommand = new RelayCommand(GetCoin);
        StartCoroutine(ShowCoin());
        BindUtility.AddSource(this, MenuBoxViewModel.BindingName);
    }

    void OnDestroy()
    {
        BindUtility.RemoveSource(this);
    }

    void Replay()
    {
        SceneManager.LoadScene("GameScene");
        // The sound call still runs, because LoadScene takes effect only once the current frame
        // ends.
        PlayAudio("Button");
    }

    void SelectOtherLevel()
    {
        GameController.Instance.SelectOtherLevel();
        PlayAudio("Button");
    }

    void PopSetting()
    {
        MessageBoxManager.Instance.Open("SettingMessagebox", new MessageBoxManager.MessageBoxArgs());
        PlayAudio("Button");
    }

    void PopHelp()
    {
        MessageBoxManager.Instance.Open("HelpMessagebox", new MessageBoxManager.MessageBoxArgs());
        // Init is called after Open, so HelpBoxViewModel.Instance must be available as soon as the
        // help box is opened.
        HelpBoxViewModel.Instance.Init();
        PlayAudio("Button");
    }

    void Quit()
    {
        MessageBoxManager.Instance.Close("MenuMessagebox", true);
        PlayAudio("Button");
    }

    void GetCoin()
    {
        // Without a LevelFrame the click does nothing and the coin button stays visible.
        if(LevelFrame.Instance!= null)
        {
            IsShowCoin = false;
            LevelFrame.Instance.PopItemMessageBox("Coin");
        }
    }

    IEnumerator ShowCoin()
    {
        // Polls every 0.1 seconds until a LevelFrame exists. The check after it runs only once, so
        // a level change in the same scene does not update IsShowCoin.
        while(LevelFrame.Instance == null)
        {
            yield return new WaitForSeconds(0.1f);
        }
        if (LevelFrame.Instance.currentLevel == 25)
        {
            IsShowCoin = true;
        }
        else
        {
            IsShowCoin = false;
        }
    }

    void PlayAudio(string audioName)
    {
        GameAudioManager.SingleAudio(audioName);
    }
}
