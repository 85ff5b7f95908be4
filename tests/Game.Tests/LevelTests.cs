/*
 * Plays puzzle levels from the splash screen through the chosen level's GameScene and checks
 * pickups, combinations, wins, failures and the screens that follow. The single theory Level runs
 * each scenario by name through FreshAssemblies.Run, so every case starts with fresh static state.
 * Play sets up a new data folder and the engine, registers the scenes, waits for the main menu,
 * sets the level id on GameController and loads GameScene. Scenarios act through GameSceneBuilder
 * clicks and drags and command taps, and read the bag, the screen state and bound view models.
 */
using System;
using System.IO;
using System.Linq;
using Gravity.DataBinding;
using Gravity.DontDance;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The puzzle levels, played as the host plays them: the start, then the chosen level's "GameScene". Each
/// case runs on fresh copies of the assemblies, since the server and the save keep their state in statics.</summary>
public class LevelTests
{
    [Theory]
    [InlineData(nameof(Level1_BambooOnTheLoudspeaker_WinsAndUnlocksTheNextLevel))]
    [InlineData(nameof(LoudspeakerClickedTooEarly_FailsWithXiaoMingBeaten))]
    [InlineData(nameof(FullBag_RefusesThePickup))]
    [InlineData(nameof(Level19_BambooAndLineCombineIntoTheFishingRod))]
    [InlineData(nameof(NextLevel_AfterAWin_LoadsLevel2))]
    [InlineData(nameof(OtherLevel_AfterAWin_ReturnsToTheLevelChoice))]
    [InlineData(nameof(ClueBox_ShowsTheLevelsClues))]
    [InlineData(nameof(LensShift_MovesTheCameraAndTheWinBringsItBack))]
    [InlineData(nameof(Level25_PlaysOnPastTheFlyingCoinsLoops))]
    public void Level(string job)
    {
        // The name of each static scenario method below is the job; a new method must be added to
        // the InlineData list to run.
        FreshAssemblies.Run(nameof(LevelTests), job);
    }

    static void Play(int level)
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "LevelTests-" + Guid.NewGuid()));
        EngineLoop.Reset();
        Scenes.Register();
        SceneManager.LoadScene(Scenes.Splash);
        // Steps at most 300 frames waiting for the main menu, then runs 0.5 s more before the
        // level is chosen.
        for (int i = 0; i < 300 && SceneManager.GetActiveScene().name != Scenes.MainMenu; i++) EngineLoop.Step();
        EngineLoop.Run(0.5f);
        GameController.Instance.selectedLevelData.levelId = level;
        SceneManager.LoadScene("GameScene");
        // 1.5 s lets GameScene load and the level start before the scenario acts.
        EngineLoop.Run(1.5f);
    }

    static T Source<T>(string name) => (T)BindingManager.Instance.GetSource(name);

    /// <summary>
    /// Runs a bound command, given as source name then path, through the game's text command
    /// interface.
    /// </summary>
    static void Tap(string sourceAndPath) => Commands.Execute("tap " + sourceAndPath);

    /// <summary>
    /// The names of the items in the bag: the first child of each grid that holds one.
    /// </summary>
    static string[] Bag => ItemManager.Instance.grids.Where(g => g.childCount > 0).Select(g => g.GetChild(0).name).ToArray();

    /// <summary>
    /// The name of the screen state on top of the screen manager's stack.
    /// </summary>
    static string State => ScreenManagerEx.Instance.GetPeekStateName();

    static void WinLevel1()
    {
        // Picking the bamboo, then dragging it onto the loudspeaker, is the win; 3 s covers the
        // ending until the GameOver screen.
        GameSceneBuilder.Click("bamboo");
        GameSceneBuilder.Drag("bamboo", "loudspeaker");
        EngineLoop.Run(3f);
    }

    static void Level1_BambooOnTheLoudspeaker_WinsAndUnlocksTheNextLevel()
    {
        Play(1);
        Assert.True(GameAudioManager.Instance.loopBgm.isPlaying);
        Assert.Equal("HelpMessagebox", MessageBoxManager.Instance.CurrentOpenMSG);
        Tap("HelpBoxViewModel.ConfirmCommand");
        GameSceneBuilder.Click("bamboo");
        Assert.False(GameObject.Find("Bamboo"));
        Assert.Equal(new[] { "BambooItem" }, Bag);
        // The item message box shows the picked item's display name.
        Assert.Equal("竹竿", Commands.Resolve("ItemMessagebox.IconObjectName"));
        EngineLoop.Run(0.5f);
        Assert.True(BagManager.Instance.PropItemModelDic[GameDataSet.Instance.GetItemIdByName("Bamboo")].IsUnlock);
        Tap("ItemMessagebox.YesCommand");
        Assert.False(GameObject.Find("ItemMessagebox"));
        Assert.Empty(MessageBoxManager.Instance.MsgboxNameStack);

        GameSceneBuilder.Drag("bamboo", "loudspeaker");
        Assert.Empty(Bag);
        Assert.Equal(ScreenStates.GamePlay, State);
        // The drop empties the bag at once, but the screen stays in GamePlay until the 3 s of the
        // ending have run.
        EngineLoop.Run(3f);

        Assert.Equal(ScreenStates.GameOver, State);
        Assert.True(Source<LevelOverViewModel>("LevelOverViewModel").IsSuccess);
        // CurLevel becomes 1 only on success; the failure scenario keeps it at 0.
        Assert.Equal(1, PlayerCharacter.Instance.CurLevel);
        Assert.Contains("SetTrigger CloseSound", GameObject.Find("XiaoMing1").GetComponent<Animator>().Calls);
        EngineLoop.Run(1f);
        // One more second after the win, the level music has stopped.
        Assert.False(GameAudioManager.Instance.loopBgm.isPlaying);
    }

    static void LoudspeakerClickedTooEarly_FailsWithXiaoMingBeaten()
    {
        Play(1);
        GameSceneBuilder.Click("loudspeaker");
        // The level is over at once, yet the GameOver screen only appears after the 2.5 s of the
        // failure scene.
        Assert.True(GameController.Instance.IsEnd());
        Assert.Equal(ScreenStates.GamePlay, State);
        EngineLoop.Run(2.5f);

        Assert.Equal(ScreenStates.GameOver, State);
        var over = Source<LevelOverViewModel>("LevelOverViewModel");
        Assert.False(over.IsSuccess);
        Assert.Equal(FailResult.CoverFace, over.CurFailResult);
        Assert.Contains("SetTrigger Hurt", GameObject.Find("XiaoMing0").GetComponent<Animator>().Calls);
        Assert.Equal(0, PlayerCharacter.Instance.CurLevel);
    }

    static void FullBag_RefusesThePickup()
    {
        Play(1);
        // BagSize coin pickups fill every grid, so the bamboo stays in the scene and no step is
        // taken.
        for (int i = 0; i < GameSceneBuilder.BagSize; i++) LevelFrame.Instance.PopItemMessageBox("Coin");
        GameSceneBuilder.Click("bamboo");

        Assert.True(GameObject.Find("Bamboo"));
        Assert.Equal(0, LevelFrame.Instance.currentStep);
        Assert.DoesNotContain("BambooItem", Bag);
        Assert.Equal("FullMessagebox", MessageBoxManager.Instance.CurrentOpenMSG);
    }

    static void Level19_BambooAndLineCombineIntoTheFishingRod()
    {
        Play(19);
        GameSceneBuilder.Click("clothesShop");
        Assert.Equal(new[] { "BambooItem" }, Bag);
        GameSceneBuilder.Click("kite");
        // The kite combines with the bamboo already in the bag, leaving only the fishing rod.
        Assert.Equal(new[] { "FishingrodItem" }, Bag);

        GameSceneBuilder.Drag("Fishingrod", "key");
        EngineLoop.Run(1.5f);
        Assert.Equal(new[] { "KeyItem" }, Bag);
        // Three steps: the bamboo, the fishing rod and the key.
        Assert.Equal(3, LevelFrame.Instance.currentStep);
    }

    static void NextLevel_AfterAWin_LoadsLevel2()
    {
        Play(1);
        WinLevel1();
        Tap("LevelOverViewModel.NextLevelCommand");

        Assert.Equal(2, GameController.Instance.selectedLevelData.levelId);
        Assert.IsType<Level2>(LevelFrame.Instance);
        Assert.Equal(2, LevelFrame.Instance.currentLevel);
        Assert.False(GameController.Instance.IsEnd());
        Assert.Equal(ScreenStates.GamePlay, State);
    }

    // The menu scene restores the level choice that the level kept.
    static void OtherLevel_AfterAWin_ReturnsToTheLevelChoice()
    {
        Play(1);
        WinLevel1();
        Tap("LevelOverViewModel.OtherLevelCommandSuccess");

        Assert.Equal(Scenes.MainMenu, SceneManager.GetActiveScene().name);
        // Choosing another level returns to the menu with ChooseLevel on top of MainMenu, and the
        // second level node now shows Unlock.
        Assert.Equal(new[] { ScreenStates.ChooseLevel, ScreenStates.MainMenu }, ScreenManagerEx.Instance.GetStateMemento().stateList);
        Assert.Equal(LevelUnlockState.Unlock, Source<LevelPanelViewModel>("LevelPanelViewModel").LevelNodeList[1].CurLevelUnlockState);
    }

    static void ClueBox_ShowsTheLevelsClues()
    {
        Play(13);
        Tap("InGameViewModel.ClueCommand");
        Assert.Equal("ClueMessagebox", MessageBoxManager.Instance.CurrentOpenMSG);

        var clues = Source<ClueBoxViewModel>("ClueBoxViewModel");
        var data = GameDataSet.Instance.GetClueDataByLevel(13);
        // The three clues come from level 13's clue data; the first stays hidden until its command
        // is tapped.
        Assert.Equal(new[] { data.firstClue, data.secondClue, data.thirdClue }, new[] { clues.Clue1, clues.Clue2, clues.Clue3 });
        Assert.False(clues.IsShowClue1);
        Tap("ClueBoxViewModel.ShowClue1Command");
        Assert.True(clues.IsShowClue1);
        Assert.Equal(13, LevelFrame.Instance.currentLevel);
    }

    static void LensShift_MovesTheCameraAndTheWinBringsItBack()
    {
        Play(6);
        Tap("InGameViewModel.ToLeftSwitchCommand");
        EngineLoop.Run(1f);
        // The left switch moves the camera to x = -11 in 1 s; the win then brings it back to 0.
        Assert.Equal(-11f, Camera.main.transform.position.x, 3);
        Assert.True(Source<InGameViewModel>("InGameViewModel").IsFarLeft);

        GameSceneBuilder.Click("pot");
        GameSceneBuilder.Click("button_G");
        EngineLoop.Run(1f);
        Assert.Equal(0f, Camera.main.transform.position.x, 3);
    }

    // Level 25's first coin flies in a loop of 5 s for ever; the level goes on playing past its loops.
    static void Level25_PlaysOnPastTheFlyingCoinsLoops()
    {
        Play(25);
        // 20 s is four 5 s loops of the flying coin, after which the level must still respond.
        EngineLoop.Run(20f);
        GameSceneBuilder.Click("CoinFly");
        GameSceneBuilder.Click("crevice");
        GameSceneBuilder.Click("Coin");
        for (int i = 0; i < 3; i++)
        {
            GameSceneBuilder.Click("securityGuard");
            EngineLoop.Run(0.6f);
        }
        EngineLoop.Run(1f);
        GameSceneBuilder.Click("Coin");
        GameSceneBuilder.Click("trash");
        EngineLoop.Run(0.5f);
        GameSceneBuilder.Click("Coin");
        Tap("InGameViewModel.MenuCommand");
        Tap("MenuBoxViewModel.GetCoinCommand");
        // Five coins: the one from CoinFly, the one from the crevice, those from the guard, the
        // trash and the floor, and the menu's free one, counted by name in the bag.
        Assert.Equal(5, Bag.Count(b => b == "CoinItem"));
        // Each drag puts one coin into the machine; the five together release the key.
        for (int i = 0; i < 5; i++) GameSceneBuilder.Drag("Coin", "coinMachine");
        EngineLoop.Run(1f);
        GameSceneBuilder.Click("key");
        GameSceneBuilder.Drag("Key", "cage");
        GameSceneBuilder.Click("loudspeaker");
        EngineLoop.Run(3f);

        Assert.Equal(ScreenStates.GameOver, State);
        Assert.True(Source<LevelOverViewModel>("LevelOverViewModel").IsSuccess);
    }
}
