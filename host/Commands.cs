using System;
using System.Collections;
using UnityEngine;

// The typed commands of the host: each acts as a person would on the device, then lets frames run.
public static class Commands
{
    const float SettleSeconds = 0.5f;

    // Returns false when the host should stop.
    public static bool Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "tap":
                Tap(words[1]);
                break;
            case "show":
                Console.WriteLine(words[1] + " = " + Format(Resolve(words[1])));
                return true;
            case "click":
                GameSceneBuilder.Click(words[1]);
                break;
            case "drag":
                GameSceneBuilder.Drag(words[1], words[2]);
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                break;
            case "wait":
                EngineLoop.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                return true;
            case "quit":
                return false;
            default:
                Console.WriteLine("host: unknown command " + words[0] + " (tap, show, click, drag, key, wait, quit)");
                return true;
        }
        EngineLoop.Run(SettleSeconds);
        return true;
    }

    // <Source>.<Path>: the binding source registered under that name, else the data context of the open panel of
    // that name (a message box's view model), then the path as a Binding resolves it.
    public static object Resolve(string sourceAndPath)
    {
        var sources = Gravity.DataBinding.BindingManager.Instance;
        int dot = sourceAndPath.IndexOf('.');
        string name = dot < 0 ? sourceAndPath : sourceAndPath.Substring(0, dot);
        var panel = sources.GetSource(name) == null ? GameObject.Find(name) : null;
        var context = panel == null ? null : panel.GetComponent<Gravity.DataBinding.IDataContext>();
        if (context == null) return Gravity.DataBinding.BindingUtility.ResolvePath(sources, sourceAndPath);
        return dot < 0 ? context.Source : Gravity.DataBinding.BindingUtility.ResolvePath(context.Source, sourceAndPath.Substring(dot + 1));
    }

    static void Tap(string sourceAndPath)
    {
        var command = Resolve(sourceAndPath) as Gravity.DataBinding.ICommand;
        if (command == null) throw new InvalidOperationException(sourceAndPath + " is not a command");
        if (!command.CanExecute()) Console.WriteLine("host: " + sourceAndPath + " cannot execute now");
        else command.Execute();
    }

    static string Format(object value)
    {
        if (value is string || !(value is IEnumerable items)) return value == null ? "null" : value.ToString();
        var text = new System.Text.StringBuilder("[");
        int i = 0;
        foreach (object item in items) text.Append(i++ == 0 ? "" : ", ").Append(item);
        return text.Append("]").ToString();
    }
}
