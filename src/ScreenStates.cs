/*
 * Names the screen states as string constants and forwards enter/exit callback registration and
 * removal to ScreenManagerEx. Both calls do nothing when its instance is null.
 */
using System;

public class ScreenStates
{
    public const string MainMenu = "MainMenu";
    public const string ChooseLevel = "ChooseLevel";
    public const string PropShow = "PropShow";
    public const string GameOver = "GameOver";
    public const string GamePlay = "GamePlay";

    public static void RegisterStateEvent(string name, Action enter, Action exit)
    {
        if (ScreenManagerEx.Instance != null)
        {
            ScreenManagerEx.Instance.RegisterStateEvent(name, enter, exit);
        }
    }

    public static void UnregisterStateEvent(string name, Action enter, Action exit)
    {
        if (ScreenManagerEx.Instance != null)
        {
            ScreenManagerEx.Instance.UnregisterStateEvent(name, enter, exit);
        }
    }
}
