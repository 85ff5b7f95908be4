using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gravity.DataBinding;
using Gravity.DontDance;
using Gravity.Platform;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>The start tests' program start: the host's "Start" scene; the main menu scene is left empty.</summary>
public static class StartScene
{
    public const string MainMenu = "MainMenu";

    /// <summary>One program start in its own load context, so the game's singletons begin empty as in a new process:
    /// runs <see cref="Start"/> there and returns what it read.</summary>
    public static Dictionary<string, string> InNewProcess(string dir, int endLevel = 0, int tutorialFlag = 0)
    {
        return (Dictionary<string, string>)FreshAssemblies.Run(nameof(StartScene), nameof(Start), dir, endLevel, tutorialFlag);
    }

    /// <summary>Loads "Start" on a save folder, steps frames until the main menu scene is up and the server's
    /// replies have arrived, reads the client models; then ends level endLevel and saves the condition-tutorial
    /// flag tutorialFlag (each if not 0) and quits.</summary>
    public static Dictionary<string, string> Start(string dir, int endLevel, int tutorialFlag)
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
        EngineLoop.Reset();
        SceneManager.RegisterScene("Start", Scenes.BuildStart);
        SceneManager.RegisterScene(MainMenu, () => { });
        SceneManager.LoadScene("Start");
        var tasks = new ITask[] { UnityEngine.Object.FindObjectOfType<VerifyGameDoc>(), UnityEngine.Object.FindObjectOfType<StartLogin>(), UnityEngine.Object.FindObjectOfType<SceneLoadingTask>() };
        for (int i = 0; i < 100 && SceneManager.GetActiveScene().name != MainMenu; i++) EngineLoop.Step();
        EngineLoop.Run(0.5f);

        var player = (PlayerCharacter)BindingManager.Instance.GetSource(PlayerCharacter.BindingName);
        var state = GameStateManager.Instance;
        var bag = BagManager.Instance;
        var read = new Dictionary<string, string>
        {
            ["scene"] = SceneManager.GetActiveScene().name,
            ["tasksDone"] = string.Join(",", tasks.Select(t => t.IsDone)),
            ["player"] = $"{player.PlayerName} gold {player.Gold} diamond {player.Diamond} level {player.CurLevel}",
            ["character"] = bag.CurrentAvaterItem?.CharacterItem.ItemID,
            ["nodes"] = string.Join(",", state.LevelNodeModelList.Select(n => n.CurLevelUnlockState)),
            ["pages"] = string.Join(",", state.LevelPageModelList.Select(p => p.LevelNodeList.Count)),
            ["chapters"] = string.Join(",", state.LevelChapterList.Select(c => c.ChapterFinishStatus)),
            ["storyLevels"] = string.Join(",", state.LevelNodeList.Select(l => l.ItemUnlockState)),
            ["ads"] = $"{state.AdItemModelDic.Count} models, {state.AdItemModelDic.Values.Count(a => a.NestState.ItemID != null)} with state",
            ["dailyMissions"] = state.DailyMissionsItemModelList.Count.ToString(),
            ["bag"] = $"{bag.AvaterItemList.Count} avatars ({bag.AvaterItemList.Count(a => a.IsOwn)} own), {bag.PackageItemList.Count} packages, {bag.PropItemModelList.Count} props in {bag.PropPageModelList.Count} pages",
            ["tutorial"] = TutorialGuideManager.Instance.CurrentStage.ToString(),
            ["tutorialFlag"] = TutorialFlag(),
        };
        if (endLevel != 0)
        {
            ClientService.Instance.ServerService.EndLevel(endLevel);
            EngineLoop.Step();
            read["levelAfterEnd"] = player.CurLevel.ToString();
        }
        if (tutorialFlag != 0)
        {
            TutorialGuideManager.Instance.SaveConditonTutorialState((ConditionTutorialStage)tutorialFlag);
            EngineLoop.Step();
            read["tutorialFlagAfterSave"] = TutorialFlag();
        }
        Application.Quit();
        EngineLoop.Step();
        return read;
    }

    // The condition-tutorial flags that the server keeps for the player.
    static string TutorialFlag()
    {
        uint flag = 0;
        Action<uint> reply = f => flag = f;
        ClientService.Instance.ReplyGetTutorialFlagEvent += reply;
        ClientService.Instance.ServerService.GetTutorialFlag();
        EngineLoop.Step();
        ClientService.Instance.ReplyGetTutorialFlagEvent -= reply;
        return flag.ToString();
    }
}
