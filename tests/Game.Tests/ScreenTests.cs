using System;
using System.Collections.Generic;
using System.IO;
using Gravity.DataBinding;
using Gravity.DontDance;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The main menu scene as the host reaches it (the start, then "MainMenu"): screens, message boxes and the
/// puzzle menus, driven by their commands. Each job runs on fresh copies of the assemblies, since the server and
/// the client models keep their state in statics.</summary>
public class ScreenTests
{
    [Theory]
    [InlineData(nameof(States_PushPopChangeOpenAndCloseTheirPanels_MementoRestoresTheStack))]
    [InlineData(nameof(MessageBox_OpensWithArgs_PendingOpenByPriority_YesNoAndCloseFreeTheQueue))]
    [InlineData(nameof(BackKey_ClosesTheOpenBoxOrGoesBack_OnTheFirstScreenOpensTheQuitBox))]
    [InlineData(nameof(ChooseLevel_LockedNodeIgnored_FirstTapSelects_SecondStartsTheLevel))]
    [InlineData(nameof(Gallery_UnlockedItemOpensTheBookBoxWithItsNameAndDescription))]
    public void Job(string job)
    {
        InFreshAssemblies(job, Path.Combine(Path.GetTempPath(), "ScreenTests-" + Guid.NewGuid()));
    }

    [Fact]
    public void Settings_SwitchesArePersistedAcrossARestart()
    {
        var dir = Path.Combine(Path.GetTempPath(), "ScreenTests-" + Guid.NewGuid());
        InFreshAssemblies(nameof(Settings_SwitchOff), dir);
        InFreshAssemblies(nameof(Settings_StillOff), dir);
    }

    internal static void InFreshAssemblies(string job, string dir, string type = nameof(ScreenTests))
    {
        FreshAssemblies.Run(type, job, dir);
    }

    internal static void StartToMainMenu(string dir)
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
        EngineLoop.Reset();
        Scenes.Register();
        SceneManager.RegisterScene("GameScene", () => { });
        SceneManager.LoadScene("Start");
        for (int i = 0; i < 300 && SceneManager.GetActiveScene().name != "MainMenu"; i++) EngineLoop.Step();
        EngineLoop.Run(0.5f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    internal static object Show(string path)
    {
        return BindingUtility.ResolvePath(BindingManager.Instance, path);
    }

    internal static void Tap(string path)
    {
        ((ICommand)Show(path)).Execute();
        EngineLoop.Step();
    }

    static void Key(KeyCode key)
    {
        Input.PressKey(key);
        EngineLoop.Step();
    }

    internal static bool Active(string name)
    {
        return ScreenManagerEx.Instance.GetPanel(name).activeSelf;
    }

    public static void States_PushPopChangeOpenAndCloseTheirPanels_MementoRestoresTheStack(string dir)
    {
        StartToMainMenu(dir);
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
        Tap("LevelPanelViewModel.ReturnCommand");
        Assert.Equal(1, screens.StateStackCount);
        Assert.True(Active("MainMenuPanel"));

        // A level's "other level" saves the memento MainMenu, ChooseLevel and reloads the menu, which restores it
        // unless a forced tutorial runs (a new save's tutorial stage is None, so the scene's switch turns it off).
        TutorialGuideManager.Instance.disableForceTutorial = true;
        GameController.Instance.SelectOtherLevel();
        EngineLoop.Step();
        Assert.Equal(new[] { "ChooseLevel", "MainMenu" }, ScreenManagerEx.Instance.GetStateMemento().stateList);
        Assert.True(Active("ChooseLevelPanel"));
        Assert.Empty(GlobalManager.Instance.StateMementtoSave.stateList);
    }

    public static void MessageBox_OpensWithArgs_PendingOpenByPriority_YesNoAndCloseFreeTheQueue(string dir)
    {
        StartToMainMenu(dir);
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

    public static void Settings_SwitchOff(string dir)
    {
        StartToMainMenu(dir);
        Assert.Equal(true, Show("GameSettingViewModel.SoundSwitch"));
        Tap("MainMenuPanelViewModel.OpenGameSettingCommand");
        Assert.True(Active("SettingMessagebox"));
        Tap("GameSettingViewModel.SwitchSoundCommand");
        Tap("GameSettingViewModel.SwitchVibrationCommand");
        Tap("GameSettingViewModel.CloseCommand");
        Assert.False(Active("SettingMessagebox"));
        Assert.Equal(false, Show("GameSettingViewModel.SoundSwitch"));
    }

    public static void Settings_StillOff(string dir)
    {
        StartToMainMenu(dir);
        Assert.Equal(false, Show("GameSettingViewModel.SoundSwitch"));
        Assert.Equal(false, Show("GameSettingViewModel.EffectSwitch"));
        Assert.Equal(false, Show("GameSettingViewModel.VibrationSwitch"));
    }

    public static void BackKey_ClosesTheOpenBoxOrGoesBack_OnTheFirstScreenOpensTheQuitBox(string dir)
    {
        StartToMainMenu(dir);
        Tap("MainMenuPanelViewModel.OpenGameSettingCommand");
        Key(KeyCode.Escape);
        Assert.False(Active("SettingMessagebox"));
        Assert.False(Active("QuitMessagebox"));

        Tap("MainMenuPanelViewModel.OpenPropShowCommand");
        Key(KeyCode.Escape);
        Assert.Equal("MainMenu", ScreenManagerEx.Instance.GetPeekStateName());
        Assert.False(Active("QuitMessagebox"));

        Key(KeyCode.Escape);
        Assert.True(Active("QuitMessagebox"));
        Key(KeyCode.Escape);
        Assert.False(Active("QuitMessagebox"));

        Key(KeyCode.Escape);
        Assert.True(Active("QuitMessagebox"));
        Tap("QuitMessageViewModel.QuitCommand");
        Assert.True(EngineLoop.QuitRequested);
    }

    public static void ChooseLevel_LockedNodeIgnored_FirstTapSelects_SecondStartsTheLevel(string dir)
    {
        StartToMainMenu(dir);
        Tap("MainMenuPanelViewModel.StartGameCommand");
        Tap("LevelPanelViewModel.LevelNodeList.1.ClickCommand");
        Assert.Equal(false, Show("LevelPanelViewModel.LevelNodeList.1.IsSelected"));

        Tap("LevelPanelViewModel.LevelNodeList.0.ClickCommand");
        Assert.Equal(true, Show("LevelPanelViewModel.LevelNodeList.0.IsSelected"));
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

        Tap("LevelPanelViewModel.LevelNodeList.0.ClickCommand");
        EngineLoop.Step();
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal(1, GameController.Instance.selectedLevelData.levelId);
    }

    public static void Gallery_UnlockedItemOpensTheBookBoxWithItsNameAndDescription(string dir)
    {
        StartToMainMenu(dir);
        var items = BagManager.Instance.PropItemModelList;
        ClientService.Instance.ServerService.UnlockPop(items[0].NestItemData.itemID);
        EngineLoop.Run(0.2f);
        Tap("MainMenuPanelViewModel.OpenPropShowCommand");
        Assert.True(Active("PropShowPanel"));

        Tap("PropShowViewModel.PropItemList.1.ClickCommand");
        Assert.False(Active("BookMessagebox"));
        Tap("PropShowViewModel.PropItemList.0.ClickCommand");
        Assert.True(Active("BookMessagebox"));
        Assert.True(items[0].IsSelected);
        var book = (MessageBoxViewModel)ScreenManagerEx.Instance.GetPanel("BookMessagebox").GetComponent<IDataContext>().Source;
        Assert.Equal(items[0].NestItemData.chineseName, book.IconObjectName);
        Assert.Equal(items[0].NestItemData.description.Replace("\\n", "\n"), book.IconObjectDesc);

        book.NoCommand.Execute();
        Assert.False(Active("BookMessagebox"));
        Tap("PropShowViewModel.CloseCommand");
        Assert.Equal("MainMenu", ScreenManagerEx.Instance.GetPeekStateName());
        Assert.False(items[0].IsSelected);
    }
}
