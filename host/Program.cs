using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: does Unity's part. It registers the scene builders, loads the first scene ("Splash"),
// runs the frame loop and feeds typed commands as a person would act on the device.
public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.Register();
        SceneManager.LoadScene(Scenes.Splash);
        EngineLoop.Step();
        string line;
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try
            {
                if (!Commands.Execute(line)) break;
            }
            catch (Exception e)
            {
                Console.WriteLine("host: " + e.Message);
            }
        }
        if (!EngineLoop.QuitRequested) Application.Quit();
        EngineLoop.Step();
        return 0;
    }
}
