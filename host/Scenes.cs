using System.Collections.Generic;
using System.Reflection;
using Gravity.DontDance;
using Gravity.Platform;
using UnityEngine;
using UnityEngine.SceneManagement;

// The scene builders: engine scenes are not written, so each builder creates the root objects that the
// code looks up, with the serialized values that the code needs, as the scene file would hold them.
public static class Scenes
{
    public static void Register()
    {
        SceneManager.RegisterScene("Start", BuildStart);
        SceneManager.RegisterScene("MainMenu", MainMenuScene.Build);
    }

    static void BuildStart()
    {
        Serialize(new GameObject("ServerManager").AddComponent<ServerManager>(), "serverMode", ServerMode.LocalServer);
        var encryption = new GameObject("EncryptionService").AddComponent<EncryptionService>();
        encryption.password = "start-scene-password";
        encryption.passwordSalt = "start-scene-salt";
        encryption.ivPassword = "start-scene-iv";
        encryption.ivSalt = "start-scene-iv-salt";
        encryption.uidSalt = "start-scene-uid-salt";
        encryption.keySize = 32;
        encryption.ivSize = 16;
        new GameObject("ServiceProviderManager").AddComponent<ServiceProviderManager>();
        var startup = new GameObject("StartupController").AddComponent<StartupController>();
        startup.configs = new List<StartupController.TaskConfig>();
    }

    // A private serialized field, set as the scene file sets it.
    public static void Serialize(object component, string field, object value)
    {
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(component, value);
    }
}
