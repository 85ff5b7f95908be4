/*
 * Main menu view model. It creates three commands that each play the button sound first, then
 * registers itself as a binding source. The commands push the level-select state, push the gallery
 * state after sending an analytics event, or open the settings message box.
 */
using Gravity.DataBinding;
using Gravity.DataBinding.NetGUI;
using UnityEngine;
using Spine.Unity.Examples;

public class MainMenuPanelViewModel : BindableMonoBehaviour{

    private const string BindingName = "MainMenuPanelViewModel";

    public ICommand StartGameCommand
    {
        get;
        private set;
    }

    public ICommand OpenPropShowCommand
    {
        get;
        private set;
    }



    public ICommand OpenGameSettingCommand
    {
        get;
        private set;
    }


  

    void Start()
    {

        StartGameCommand = new RelayCommand(() =>
        {
            PlayAudio("Button");
            OnStartGame();
        });

        OpenPropShowCommand = new RelayCommand(() =>
        {
            PlayAudio("Button");
            OpenPropShowPanel();
        });

        OpenGameSettingCommand = new RelayCommand(() =>
        {
            PlayAudio("Button");
            OnOpenGameSetting();
        });


        // Registration comes after the commands are assigned, so the binding already finds them
        // set.
        BindUtility.AddSource(this, BindingName);
    }

    void OnDestroy()
    {
        BindUtility.RemoveSource(this);
    }

    void OnStartGame()
    {
        // Pushing rather than replacing the state lets the level panel's ReturnButton pop back to
        // this menu.
        ScreenManagerEx.Instance.PushState("ChooseLevel");
    }

    void OpenPropShowPanel()
    {
        AnalyticsManager.Instance.SendEvent("Game_Tujian");
        ScreenManagerEx.Instance.PushState("PropShow");
    }

    void OnOpenGameSetting()
    {
        MessageBoxManager.Instance.Open("SettingMessagebox", new MessageBoxManager.MessageBoxArgs());
    }

    void PlayAudio(string name)
    {
        GameAudioManager.SingleAudio(name);
    }
    
   
}
