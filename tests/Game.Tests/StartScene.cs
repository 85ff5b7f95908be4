using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Gravity.DataBinding;
using Gravity.DontDance;
using Gravity.Platform;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>The "Start" scene as the scene file holds it, for the start tests; the main menu scene is left empty.</summary>
public static class StartScene
{
    public const string MainMenu = "MainMenu";
    static ITask[] tasks;

    /// <summary>One program start in its own load context, so the game's singletons begin empty as in a new process:
    /// runs <see cref="Start"/> there and returns what it read.</summary>
    public static Dictionary<string, string> InNewProcess(string dir, int endLevel = 0, int tutorialFlag = 0)
    {
        var asm = new ProcessContext().LoadFromAssemblyPath(typeof(StartScene).Assembly.Location);
        try { return (Dictionary<string, string>)asm.GetType(nameof(StartScene)).GetMethod(nameof(Start)).Invoke(null, new object[] { dir, endLevel, tutorialFlag }); }
        catch (TargetInvocationException e) { throw new Exception(e.InnerException.ToString()); }
    }

    class ProcessContext : AssemblyLoadContext
    {
        protected override Assembly Load(AssemblyName name)
        {
            var path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
        }
    }

    /// <summary>Loads "Start" on a save folder, steps frames until the main menu scene is up and the server's
    /// replies have arrived, reads the client models; then ends level endLevel and saves the condition-tutorial
    /// flag tutorialFlag (each if not 0) and quits.</summary>
    public static Dictionary<string, string> Start(string dir, int endLevel, int tutorialFlag)
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
        EngineLoop.Reset();
        SceneManager.RegisterScene("Start", Build);
        SceneManager.RegisterScene(MainMenu, () => { });
        SceneManager.LoadScene("Start");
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
            ["flag1Done"] = TutorialGuideManager.Instance.CheckConditionStageStateComplete((ConditionTutorialStage)1).ToString(),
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
            read["flag1DoneAfterSave"] = TutorialGuideManager.Instance.CheckConditionStageStateComplete((ConditionTutorialStage)1).ToString();
        }
        Application.Quit();
        EngineLoop.Step();
        return read;
    }

    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    static void Build()
    {
        var server = Add<ServerManager>("ServerManager");
        typeof(ServerManager).GetField("serverMode", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(server, ServerMode.LocalServer);
        var encryption = Add<EncryptionService>("EncryptionService");
        (encryption.password, encryption.passwordSalt, encryption.ivPassword, encryption.ivSalt, encryption.uidSalt, encryption.keySize, encryption.ivSize)
            = ("start-password", "start-salt", "start-iv", "start-iv-salt", "start-uid-salt", 32, 16);
        Add<ServiceProviderManager>("ServiceProviderManager");

        var tutorial = Add<TutorialGuideManager>("TutorialGuideManager");
        tutorial.renderRoot = tutorial.transform;
        tutorial.mask = Add<Image>("Mask", tutorial.transform);
        tutorial.hand = new GameObject("Hand").transform;
        tutorial.hand.SetParent(tutorial.transform);
        tutorial.contentText = Add<Text>("Content", tutorial.transform);
        tutorial.contentPanel = tutorial.contentText.gameObject;
        tutorial.tutorialConfigData = new List<TutorialGuideManager.TutorialStageState>();
        tutorial.unlockSystemData = new List<TutorialGuideManager.UnlockSystemConfig>();
        tutorial.conditionTutorialConfig = new List<TutorialGuideManager.ConditionTutorialStageState>();
        tutorial.overriderConfig = new List<TutorialGuideManager.TutorialStepOverrider>();
        tutorial.conditionOverriderConfig = new List<TutorialGuideManager.ConditionTutorialOverrider>();

        var startup = Add<StartupController>("StartupController");
        var verify = Add<VerifyGameDoc>("VerifyGameDoc", startup.transform);
        verify.messageBoxName = "VersionMessagebox";
        var login = Add<StartLogin>("StartLogin", startup.transform);
        var loading = Add<SceneLoadingTask>("SceneLoadingTask", startup.transform);
        loading.sceneName = MainMenu;
        tasks = new ITask[] { verify, login, loading };
        startup.configs = tasks.Select(t => new StartupController.TaskConfig { worker = ((Component)t).gameObject }).ToList();
    }
}
