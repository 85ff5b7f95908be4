using System.Collections.Generic;
using System.Reflection;
using Gravity.DataBinding;
using Gravity.DontDance;
using Gravity.Platform;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The scene builders: engine scenes are not written, so each builder creates the root objects that the
// code looks up, with the serialized values that the code needs, as the scene file would hold them.
public static class Scenes
{
    public const string MainMenu = "MainMenu";

    public const string Splash = "Splash";

    public static void Register()
    {
        SceneManager.RegisterScene(Splash, BuildSplash);
        SceneManager.RegisterScene("Start", BuildStart);
        SceneManager.RegisterScene(MainMenu, MainMenuScene.Build);
        SceneManager.RegisterScene("GameScene", GameSceneBuilder.Build);
        SceneManager.RegisterScene("StoryLevel", () => BuildRunnerLevel(LevelType.StoryLevel));
        SceneManager.RegisterScene("EndlessLevel", () => BuildRunnerLevel(LevelType.EndlessLevel));
    }

    // The first scene: the splash screen for a moment, the splash ad every so many starts, then "Start".
    public static void BuildSplash()
    {
        var splashPanel = new GameObject("SplashPanel");
        var screens = Add<ScreenManagerEx>("Canvas");
        screens.panels = new[] { splashPanel };
        screens.screenStates = new[] { MainMenuScene.State("Blank"), MainMenuScene.State(Splash, splashPanel) };
        screens.startState = "Blank";
        Add<SplashController>("SplashController").actions = new[]
        {
            new SplashController.Action { duration = 0.5f, stringValue = Splash, function = SplashController.Function.ChangeMenu },
        };
        Add<SplashAdController>("SplashAdController");
    }

    // The start scene: the server, the save's encryption, the store, the tutorial (kept across loads) and the
    // start-up tasks: check the save's version, log in to the server, load the main menu.
    public static void BuildStart()
    {
        // The store sits on the server's object, which the server keeps across loads, so the local server's
        // purchase handlers stay subscribed to the one store the menus use.
        var server = Add<ServerManager>("ServerManager");
        Serialize(server, "serverMode", ServerMode.LocalServer);
        Add<ServiceProviderManager>(server.gameObject);
        // The game server's address from the command line; cloud saves (local mode) sit on the kept server object too.
        if (RemoteMode.Apply(server) == ServerMode.LocalServer)
            Add<CloudStorageService>(server.gameObject);
        var encryption = Add<EncryptionService>("EncryptionService");
        encryption.password = "start-scene-password";
        encryption.passwordSalt = "start-scene-salt";
        encryption.ivPassword = "start-scene-iv";
        encryption.ivSalt = "start-scene-iv-salt";
        encryption.uidSalt = "start-scene-uid-salt";
        encryption.keySize = 32;
        encryption.ivSize = 16;

        var tutorial = Add<TutorialGuideManager>("TutorialGuideManager");
        tutorial.renderRoot = tutorial.transform;
        tutorial.mask = Add<Image>("Mask", tutorial.transform);
        tutorial.hand = new GameObject("Hand").transform;
        tutorial.hand.SetParent(tutorial.transform);
        tutorial.contentText = Add<Text>("Content", tutorial.transform);
        tutorial.contentPanel = tutorial.contentText.gameObject;
        // The scene configures no tutorial stages, so it has the forced tutorial off (Awake then empties the stage lists).
        tutorial.disableForceTutorial = true;
        tutorial.overriderConfig = new List<TutorialGuideManager.TutorialStepOverrider>();
        tutorial.conditionOverriderConfig = new List<TutorialGuideManager.ConditionTutorialOverrider>();

        // The loading screen, and the box that tells of a save of a newer version.
        var loading = new GameObject("LoadingPanel");
        loading.AddComponent<DataContext>().sourcePath = "Startup";
        var versionBox = new GameObject("VersionMessagebox");
        versionBox.AddComponent<DataContext>();
        var screens = Add<ScreenManagerEx>("Canvas");
        screens.panels = new[] { loading, versionBox };
        screens.screenStates = new[] { MainMenuScene.State("Loading", loading) };
        screens.startState = "Loading";
        screens.gameObject.AddComponent<MessageBoxManager>().messageBoxList = new[] { versionBox };

        var startup = Add<StartupController>("StartupController");
        startup.configs = new List<StartupController.TaskConfig>();
        Add<VerifyGameDoc>(Worker(startup, "VerifyGameDoc")).messageBoxName = "VersionMessagebox";
        Add<StartLogin>(Worker(startup, "StartLogin"));
        Add<SceneLoadingTask>(Worker(startup, "SceneLoadingTask")).sceneName = MainMenu;
    }

    // A runner level's scene: the level's kind, and the task view that takes the level's tasks from the data tables.
    static void BuildRunnerLevel(LevelType type)
    {
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        var level = Add<LevelManager>("LevelManager");
        level.levelType = type;
        level.moveTransform = camera.transform;
        Add<InGameData>("InGameData").UseExternalData = true;
        Add<TaskViewModel>("TaskViewModel").taskModelList = new List<GameTaskModel>();
    }

    static GameObject Worker(StartupController startup, string name)
    {
        var worker = new GameObject(name);
        worker.transform.SetParent(startup.transform);
        startup.configs.Add(new StartupController.TaskConfig { worker = worker });
        return worker;
    }

    static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    // A private serialized field, set as the scene file sets it.
    public static void Serialize(object component, string field, object value)
    {
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(component, value);
    }
}
