using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

// The scene builders: engine scenes are not written, so each builder creates the root objects that the
// code looks up, with the serialized values that the code needs, as the scene file would hold them.
public static class Scenes
{
    public static void Register()
    {
        SceneManager.RegisterScene("Start", BuildStart);
    }

    static void BuildStart()
    {
        var startup = new GameObject("StartupController").AddComponent<StartupController>();
        startup.configs = new List<StartupController.TaskConfig>();
    }
}
