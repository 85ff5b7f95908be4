using System.Collections.Generic;
using System.Reflection;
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

    public static void Register()
    {
        SceneManager.RegisterScene("Start", BuildStart);
        SceneManager.RegisterScene(MainMenu, MainMenuScene.Build);
        SceneManager.RegisterScene("GameScene", GameSceneBuilder.Build);
    }

    // The first scene: the server, the save's encryption, the store, the tutorial (kept across loads) and the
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
        tutorial.tutorialConfigData = new List<TutorialGuideManager.TutorialStageState>();
        tutorial.unlockSystemData = new List<TutorialGuideManager.UnlockSystemConfig>();
        tutorial.conditionTutorialConfig = new List<TutorialGuideManager.ConditionTutorialStageState>();
        tutorial.overriderConfig = new List<TutorialGuideManager.TutorialStepOverrider>();
        tutorial.conditionOverriderConfig = new List<TutorialGuideManager.ConditionTutorialOverrider>();

        var startup = Add<StartupController>("StartupController");
        startup.configs = new List<StartupController.TaskConfig>();
        Add<VerifyGameDoc>(Worker(startup, "VerifyGameDoc")).messageBoxName = "VersionMessagebox";
        Add<StartLogin>(Worker(startup, "StartLogin"));
        Add<SceneLoadingTask>(Worker(startup, "SceneLoadingTask")).sceneName = MainMenu;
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
