using System;
using System.Collections.Generic;
using Gravity.DataBinding;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The main menu scene as the host builds it: screens, message boxes and the puzzle menus, driven by their commands.
public class ScreenTests
{
    static void LoadMainMenu(string dataPath = null)
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH",
            dataPath ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ScreenTests-" + Guid.NewGuid()));
        EngineLoop.Reset();
        SceneManager.RegisterScene("MainMenu", MainMenuScene.Build);
        SceneManager.RegisterScene("GameScene", () => { });
        // The store that the Start scene keeps across loads.
        UnityEngine.Object.DontDestroyOnLoad(new GameObject("ServerManager").AddComponent<Gravity.Platform.ServiceProviderManager>().gameObject);
        SceneManager.LoadScene("MainMenu");
        EngineLoop.Step();
        EngineLoop.Step();
    }

    static object Show(string path)
    {
        return BindingUtility.ResolvePath(BindingManager.Instance, path);
    }

    static void Tap(string path)
    {
        ((ICommand)Show(path)).Execute();
        EngineLoop.Step();
    }

    static bool Active(string name)
    {
        return ScreenManagerEx.Instance.GetPanel(name).activeSelf;
    }

    [Fact]
    public void States_PushPopChangeOpenAndCloseTheirPanels_MementoRestoresTheStack()
    {
        LoadMainMenu();
        var screens = ScreenManagerEx.Instance;
        Assert.Equal("MainMenu", screens.GetPeekStateName());
        Assert.True(Active("MainMenuPanel"));
        Assert.False(Active("ChooseLevelPanel"));

        Tap("MainMenuPanelViewModel.StartGameCommand");
        Assert.Equal("ChooseLevel", screens.GetPeekStateName());
        Assert.True(Active("ChooseLevelPanel"));
        Assert.False(Active("MainMenuPanel"));

        screens.PushState("PropShow");
        screens.PushState("ChooseLevel");
        Assert.Equal(new[] { "ChooseLevel", "PropShow", "MainMenu" }, screens.GetStateMemento().stateList);
        screens.PopState();
        Assert.True(Active("PropShowPanel"));
        Assert.False(Active("ChooseLevelPanel"));
        screens.ChangeState("ChooseLevel");
        Assert.Equal(new[] { "ChooseLevel", "MainMenu" }, screens.GetStateMemento().stateList);
        screens.PopState();
        screens.PopState();
        Assert.Equal(1, screens.StateStackCount);
        Assert.True(Active("MainMenuPanel"));

        var memento = new ScreenManagerEx.StateMemento();
        memento.stateList.AddRange(new[] { "MainMenu", "PropShow" });
        screens.SetStateStackMemento(memento);
        Assert.True(Active("PropShowPanel"));
        screens.PopState();
        Assert.True(Active("MainMenuPanel"));
    }

    [Fact]
    public void MessageBox_OpensWithArgs_PendingOpenByPriority_YesNoAndCloseFreeTheQueue()
    {
        LoadMainMenu();
        var boxes = MessageBoxManager.Instance;
        var results = new List<string>();
        Func<string, MessageBoxManager.MessageBoxArgs> args = tag => new MessageBoxManager.MessageBoxArgs
        {
            titleText = tag,
            resultCallback = r => results.Add(tag + " " + r),
        };

        boxes.Open("BookMessagebox", args("book"));
        var viewModel = (MessageBoxViewModel)ScreenManagerEx.Instance.GetPanel("BookMessagebox").GetComponent<IDataContext>().Source;
        Assert.True(Active("BookMessagebox"));
        Assert.Equal("book", viewModel.TitleText);
        Assert.Equal("BookMessagebox", boxes.CurrentOpenMSG);
        viewModel.YesCommand.Execute();
        Assert.Equal(new[] { "book Yes" }, results);
        Assert.False(Active("BookMessagebox"));
        Assert.Empty(boxes.MsgboxNameStack);

        boxes.PendingOpen("SettingMessagebox", args("setting"), 2);
        boxes.PendingOpen("BookMessagebox", args("first"), 1);
        EngineLoop.Step();
        Assert.True(Active("BookMessagebox"));
        Assert.False(Active("SettingMessagebox"));
        viewModel.NoCommand.Execute();
        EngineLoop.Step();
        Assert.Equal("first No", results[1]);
        Assert.True(Active("SettingMessagebox"));
        boxes.CloseCurrentMessagebox();
        EngineLoop.Step();
        Assert.Equal("setting Cancel", results[2]);
        Assert.False(Active("SettingMessagebox"));
        Assert.Equal("", boxes.CurrentOpenMSG);
    }

    [Fact]
    public void Settings_SwitchesArePersistedAcrossARestart()
    {
        var dataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ScreenTests-" + Guid.NewGuid());
        LoadMainMenu(dataPath);
        Assert.Equal(true, Show("GameSettingViewModel.SoundSwitch"));
        Tap("MainMenuPanelViewModel.OpenGameSettingCommand");
        Assert.True(Active("SettingMessagebox"));
        Tap("GameSettingViewModel.SwitchSoundCommand");
        Tap("GameSettingViewModel.SwitchVibrationCommand");
        Tap("GameSettingViewModel.CloseCommand");
        Assert.False(Active("SettingMessagebox"));

        LoadMainMenu(dataPath);
        Assert.Equal(false, Show("GameSettingViewModel.SoundSwitch"));
        Assert.Equal(false, Show("GameSettingViewModel.EffectSwitch"));
        Assert.Equal(false, Show("GameSettingViewModel.VibrationSwitch"));
    }

    [Fact]
    public void BackKey_ClosesTheOpenBoxOrGoesBack_OnTheFirstScreenOpensTheQuitBox()
    {
        LoadMainMenu();
        Tap("MainMenuPanelViewModel.OpenGameSettingCommand");
        Input.PressKey(KeyCode.Escape);
        EngineLoop.Step();
        Assert.False(Active("SettingMessagebox"));
        Assert.False(Active("QuitMessagebox"));

        Input.PressKey(KeyCode.Escape);
        EngineLoop.Step();
        Assert.True(Active("QuitMessagebox"));
        Input.PressKey(KeyCode.Escape);
        EngineLoop.Step();
        Assert.False(Active("QuitMessagebox"));

        Input.PressKey(KeyCode.Escape);
        EngineLoop.Step();
        Assert.True(Active("QuitMessagebox"));
        Tap("QuitMessageViewModel.QuitCommand");
        Assert.True(EngineLoop.QuitRequested);
    }
}
