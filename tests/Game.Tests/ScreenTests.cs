/*
 * Screen jobs are static methods run one at a time through FreshAssemblies, each launched against
 * a save folder chosen by its caller. The helpers below are shared with MetaTests, which imports
 * them statically. They launch the game, resolve view model paths to values or commands, press
 * keys, and read panel state, and each input is followed by a frame step so bindings and replies
 * settle. Some tests run two jobs in the same folder in a row, with fresh assemblies between them,
 * to check what survives a restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
    /// <summary>
    /// Each listed job runs in fresh assemblies with its own new save folder.
    /// </summary>
    [Theory]
    [InlineData(nameof(States_PushPopChangeOpenAndCloseTheirPanels_MementoRestoresTheStack))]
    [InlineData(nameof(MessageBox_OpensWithArgs_PendingOpenByPriority_YesNoAndCloseFreeTheQueue))]
    [InlineData(nameof(BackKey_ClosesTheOpenBoxOrGoesBack_OnTheFirstScreenOpensTheQuitAndExitBoxes))]
    [InlineData(nameof(ChooseLevel_LockedNodeIgnored_FirstTapSelects_SecondStartsTheLevel))]
    [InlineData(nameof(Gallery_UnlockedItemOpensTheBookBoxWithItsNameAndDescription))]
    public void Job(string job)
    {
        InFreshAssemblies(job, Path.Combine(Path.GetTempPath(), "ScreenTests-" + Guid.NewGuid()));
    }

    [Fact]
    public void Settings_SwitchesArePersistedAcrossARestart()
    {
        // Both jobs share one folder, so the second launch reads what the first one saved.
        var dir = Path.Combine(Path.GetTempPath(), "ScreenTests-" + Guid.NewGuid());
        InFreshAssemblies(nameof(Settings_SwitchOff), dir);
        InFreshAssemblies(nameof(Settings_StillOff), dir);
    }

    [Fact]
    public void NewerSave_ShowsTheVersionBox_AndKeepsTheSaves()
    {
        var dir = Path.Combine(Path.GetTempPath(), "ScreenTests-" + Guid.NewGuid());
        InFreshAssemblies(nameof(Save_ByANewerVersion), dir);
        // Every save except PlayerPrefs.json is read into memory as raw bytes before the second
        // launch.
        var saves = Directory.GetFiles(dir).Where(f => !f.EndsWith("PlayerPrefs.json")).ToDictionary(f => f, File.ReadAllBytes);
        InFreshAssemblies(nameof(Start_ShowsTheVersionBox_ItsYesQuits), dir);
        // The version box must leave every one of those saves byte for byte as it was.
        Assert.All(saves, save => Assert.Equal(save.Value, File.ReadAllBytes(save.Key)));
    }

    /// <summary>
    /// type defaults to this class; MetaTests passes its own name so its jobs are found there.
    /// </summary>
    internal static void InFreshAssemblies(string job, string dir, string type = nameof(ScreenTests))
    {
        FreshAssemblies.Run(type, job, dir);
    }

    // A program start on the save folder dir, from the scene first.
    static void Launch(string dir, string first)
    {
        // The save folder is set before the engine is reset and the first scene loads, so the
        // launch uses dir.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
        EngineLoop.Reset();
        Scenes.Register();
        SceneManager.LoadScene(first);
    }

    internal static void StartToMainMenu(string dir)
    {
        Launch(dir, Scenes.Splash);
        // GameScene is registered with an empty body so a level can be loaded from the menu
        // without building its content.
        SceneManager.RegisterScene("GameScene", () => { });
        // This waits up to 300 frames to reach MainMenu, then one more second so its boxes and
        // bindings settle; the assert reports a start that did not get there.
        for (int i = 0; i < 300 && SceneManager.GetActiveScene().name != "MainMenu"; i++) EngineLoop.Step();
        EngineLoop.Run(1f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// path is a dotted chain of view model members and list indices, such as "X.List.0.Command".
    /// </summary>
    internal static object Show(string path)
    {
        return Commands.Resolve(path);
    }

    /// <summary>
    /// The command runs, then one frame steps, so its effects are visible to the next line.
    /// </summary>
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

    /// <summary>
    /// activeSelf ignores the parents' state, so this reads only the panel's own active flag.
    /// </summary>
    internal static bool Active(string name)
    {
        return ScreenManagerEx.Instance.GetPanel(name).activeSelf;
    }

    static void States_PushPopChangeOpenAndCloseTheirPanels_MementoRestoresTheStack(string dir)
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
        // The memento lists the stack from its top down.
        Assert.Equal(new[] { "ChooseLevel", "PropShow", "MainMenu" }, screens.GetStateMemento().stateList);
        screens.PopState();
        Assert.True(Active("PropShowPanel"));
        Assert.False(Active("ChooseLevelPanel"));
        // ChangeState replaces the top, so after the pop the PropShow entry gives way to
        // ChooseLevel.
        screens.ChangeState("ChooseLevel");
        Assert.Equal(new[] { "ChooseLevel", "MainMenu" }, screens.GetStateMemento().stateList);
        Tap("LevelPanelViewModel.ReturnCommand");
        // Return pops ChooseLevel and leaves MainMenu as the only state.
        Assert.Equal(1, screens.StateStackCount);
        Assert.True(Active("MainMenuPanel"));
    }

    static void MessageBox_OpensWithArgs_PendingOpenByPriority_YesNoAndCloseFreeTheQueue(string dir)
    {
        StartToMainMenu(dir);
        // Today's reward box opens by itself at start and is closed first, so it does not hold up
        // the boxes below.
        Tap("DailyRewardViewModel.CloseCommand");
        var boxes = MessageBoxManager.Instance;
        var results = new List<string>();
        // Each callback adds its box's tag to the result, so results shows which box answered and
        // how.
        Func<string, MessageBoxManager.MessageBoxArgs> args = tag => new MessageBoxManager.MessageBoxArgs
        {
            titleText = tag,
            resultCallback = r => results.Add(tag + " " + r),
        };

        boxes.Open("BookMessagebox", args("book"));
        // The view model is taken from the panel's data context and used again below, since both
        // queued book boxes use the same panel.
        var viewModel = (MessageBoxViewModel)ScreenManagerEx.Instance.GetPanel("BookMessagebox").GetComponent<IDataContext>().Source;
        Assert.True(Active("BookMessagebox"));
        Assert.Equal("book", viewModel.TitleText);
        Assert.Equal("BookMessagebox", boxes.CurrentOpenMSG);
        viewModel.YesCommand.Execute();
        Assert.Equal(new[] { "book Yes" }, results);
        Assert.False(Active("BookMessagebox"));
        Assert.Empty(boxes.MsgboxNameStack);

        boxes.PendingOpen("SettingMessagebox", args("setting"), 2);
        // Book is queued second but has the lower priority number, and it opens first.
        boxes.PendingOpen("BookMessagebox", args("first"), 1);
        EngineLoop.Step();
        Assert.True(Active("BookMessagebox"));
        Assert.False(Active("SettingMessagebox"));
        viewModel.NoCommand.Execute();
        EngineLoop.Step();
        // No answers the first box, and the setting box waiting in the queue then opens.
        Assert.Equal("first No", results[1]);
        Assert.True(Active("SettingMessagebox"));
        boxes.CloseCurrentMessagebox();
        EngineLoop.Step();
        // Closing the current box without a button is reported as Cancel.
        Assert.Equal("setting Cancel", results[2]);
        Assert.False(Active("SettingMessagebox"));
        Assert.Equal("", boxes.CurrentOpenMSG);

        // A queued box whose args hold no result callback (as the ladder reward's) closes on its button too, and the
        // queue goes on.
        boxes.PendingOpen("BookMessagebox", new MessageBoxManager.MessageBoxArgs(), 1);
        boxes.PendingOpen("SettingMessagebox", args("next"), 2);
        EngineLoop.Step();
        viewModel.YesCommand.Execute();
        EngineLoop.Step();
        Assert.False(Active("BookMessagebox"));
        Assert.True(Active("SettingMessagebox"));
    }

    static void Settings_SwitchOff(string dir)
    {
        StartToMainMenu(dir);
        Assert.Equal(true, Show("GameSettingViewModel.SoundSwitch"));
        Tap("MainMenuPanelViewModel.OpenGameSettingCommand");
        Assert.True(Active("SettingMessagebox"));
        // Sound and vibration are switched off and the box is closed; the next job checks them
        // after a fresh start.
        Tap("GameSettingViewModel.SwitchSoundCommand");
        Tap("GameSettingViewModel.SwitchVibrationCommand");
        Tap("GameSettingViewModel.CloseCommand");
        Assert.False(Active("SettingMessagebox"));
        Assert.Equal(false, Show("GameSettingViewModel.SoundSwitch"));
    }

    static void Settings_StillOff(string dir)
    {
        StartToMainMenu(dir);
        Assert.Equal(false, Show("GameSettingViewModel.SoundSwitch"));
        // Effect is expected off as well, although only sound and vibration were tapped.
        Assert.Equal(false, Show("GameSettingViewModel.EffectSwitch"));
        Assert.Equal(false, Show("GameSettingViewModel.VibrationSwitch"));
    }

    static void Save_ByANewerVersion(string dir)
    {
        // The saves are encrypted by the Start scene's service, which the main menu no longer holds.
        Launch(dir, "Start");
        // The one frame lets the Start scene create its EncryptionService, which is kept before
        // the menu replaces that scene.
        EngineLoop.Step();
        var encryption = EncryptionService.Instance;
        EngineLoop.Run(3f);
        Assert.Equal(Scenes.MainMenu, SceneManager.GetActiveScene().name);
        // The version file is written encrypted with that service. Its saveVersion is what the
        // next start compares, and the next job expects it to show the version box.
        SaveHelper.Save(new Gravity.DontDance.Version { saveVersion = "1.0.1" }, Path.Combine(dir, "Version.json"), encryption, new Newtonsoft.Json.Converters.StringEnumConverter());
        // Quitting and stepping once ends this launch, so the next job starts cold on the same
        // folder.
        Application.Quit();
        EngineLoop.Step();
    }

    static void Start_ShowsTheVersionBox_ItsYesQuits(string dir)
    {
        Launch(dir, Scenes.Splash);
        EngineLoop.Run(3f);
        // With the newer save, the start stays on the Start scene with the version box open and
        // the document check not done.
        Assert.Equal("Start", SceneManager.GetActiveScene().name);
        Assert.Equal("VersionMessagebox", MessageBoxManager.Instance.CurrentOpenMSG);
        Assert.NotNull(Show("VersionMessagebox.MessageText"));
        Assert.False(UnityEngine.Object.FindObjectOfType<VerifyGameDoc>().IsDone);

        Tap("VersionMessagebox.YesCommand");
        Assert.True(EngineLoop.QuitRequested);
        // GameObject.Find only finds active objects, and the Unity object's bool conversion is
        // false for null or destroyed, so the box must be gone or inactive.
        Assert.False(GameObject.Find("VersionMessagebox"));
    }

    // MenuAd serves the back key when it goes down: the open box, else back one screen, else the store's exit, whose
    // answer opens both menus' boxes once each. MainMenuViewModel leaves the key-up of that press alone.
    static void BackKey_ClosesTheOpenBoxOrGoesBack_OnTheFirstScreenOpensTheQuitAndExitBoxes(string dir)
    {
        StartToMainMenu(dir);
        Assert.True(Active("DailyRewardMessagebox")); // today's reward opens by itself
        Tap("DailyRewardViewModel.CloseCommand");
        var boxes = MessageBoxManager.Instance.MsgboxNameStack;
        Key(KeyCode.Escape);
        // The extra frame lets the store's exit answer arrive, which opens both boxes and puts two
        // names on the stack.
        EngineLoop.Step();
        Assert.True(Active("QuitMessagebox"));
        Assert.True(Active("ExitMessagebox"));
        Assert.Equal(2, boxes.Count);
        Tap("ExitMessagebox.NoCommand");
        // After the exit box is answered, Escape closes the quit box and the box stack is empty.
        Key(KeyCode.Escape);
        EngineLoop.Step();
        Assert.False(Active("QuitMessagebox"));
        Assert.Empty(boxes);

        Tap("MainMenuPanelViewModel.StartGameCommand");
        ScreenManagerEx.Instance.OpenPanel("SettingMessagebox"); // a second panel with a back command, over the level list
        EngineLoop.Step();
        // The first Escape closes the setting box but keeps the level list; the second returns to
        // MainMenu.
        Key(KeyCode.Escape);
        EngineLoop.Step();
        Assert.False(Active("SettingMessagebox"));
        Assert.Equal("ChooseLevel", ScreenManagerEx.Instance.GetPeekStateName());
        Key(KeyCode.Escape);
        EngineLoop.Step();
        Assert.Equal("MainMenu", ScreenManagerEx.Instance.GetPeekStateName());
        Assert.Empty(boxes);

        Tap("MainMenuPanelViewModel.OpenGameSettingCommand");
        Key(KeyCode.Escape);
        EngineLoop.Step();
        Assert.False(Active("SettingMessagebox"));
        Assert.Empty(boxes);

        Assert.False(EngineLoop.QuitRequested);
        // With nothing open on the first screen, Escape opens the quit box, and its quit command
        // is what requests the quit.
        Key(KeyCode.Escape);
        Assert.True(Active("QuitMessagebox"));
        Tap("QuitMessageViewModel.QuitCommand");
        Assert.True(EngineLoop.QuitRequested);
    }

    static void ChooseLevel_LockedNodeIgnored_FirstTapSelects_SecondStartsTheLevel(string dir)
    {
        StartToMainMenu(dir);
        Tap("MainMenuPanelViewModel.StartGameCommand");
        // Node 1 is locked, so tapping it leaves it unselected.
        Tap("LevelPanelViewModel.LevelNodeList.1.ClickCommand");
        Assert.Equal(false, Show("LevelPanelViewModel.LevelNodeList.1.IsSelected"));

        Tap("LevelPanelViewModel.LevelNodeList.0.ClickCommand");
        Assert.Equal(true, Show("LevelPanelViewModel.LevelNodeList.0.IsSelected"));
        // The first tap on node 0 only selects it; the scene stays MainMenu.
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

        Tap("LevelPanelViewModel.LevelNodeList.0.ClickCommand");
        EngineLoop.Step();
        // The second tap loads GameScene, which StartToMainMenu registered, with level 1 selected.
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal(1, GameController.Instance.selectedLevelData.levelId);
    }

    static void Gallery_UnlockedItemOpensTheBookBoxWithItsNameAndDescription(string dir)
    {
        StartToMainMenu(dir);
        var items = BagManager.Instance.PropItemModelList;
        // The first item is unlocked through the server, and the 0.2 seconds let the unlock reply
        // arrive.
        ClientService.Instance.ServerService.UnlockPop(items[0].NestItemData.itemID);
        EngineLoop.Run(0.2f);
        var gallery = GameObject.Find("PropShowViewModel"); // the screen's object disabled and enabled again
        gallery.SetActive(false);
        // A frame is stepped after both the disable and the enable, before the gallery is opened.
        EngineLoop.Step();
        gallery.SetActive(true);
        EngineLoop.Step();
        Tap("MainMenuPanelViewModel.OpenPropShowCommand");
        Assert.True(Active("PropShowPanel"));

        // Item 1 stays locked, so tapping it opens no book box.
        Tap("PropShowViewModel.PropItemList.1.ClickCommand");
        Assert.False(Active("BookMessagebox"));
        Tap("PropShowViewModel.PropItemList.0.ClickCommand");
        Assert.True(Active("BookMessagebox"));
        Assert.True(items[0].IsSelected);
        Assert.Equal(items[0].NestItemData.chineseName, Show("BookMessagebox.IconObjectName"));
        // The stored description holds literal backslash-n pairs, and the box shows them as real
        // newlines.
        Assert.Equal(items[0].NestItemData.description.Replace("\\n", "\n"), Show("BookMessagebox.IconObjectDesc"));

        Tap("BookMessagebox.NoCommand");
        Assert.False(Active("BookMessagebox"));
        Tap("PropShowViewModel.CloseCommand");
        Assert.Equal("MainMenu", ScreenManagerEx.Instance.GetPeekStateName());
        // Closing the gallery returns to MainMenu and clears the item's selection.
        Assert.False(items[0].IsSelected);
    }
}
