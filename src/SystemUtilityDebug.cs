/*
 * Debug window drawn with Unity's immediate-mode GUI that copies a text field to the system
 * clipboard through SystemUtility and pastes clipboard text back into it.
 */
using UnityEngine;
using Gravity.Platform;

public class SystemUtilityDebug : MonoBehaviour
{
	public Rect windowRect = new Rect(10, 10, 500, 500);

    public string content;
    public int windowID;

	void OnGUI()
	{
        // Storing the returned rect keeps the window where it was dragged.
        windowRect = GUILayout.Window(windowID, windowRect, DebugWindow, "System Utility Debug");
	}

    void DebugWindow(int id)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label("Content",GUILayout.Width(100f));
        content = GUILayout.TextField(content);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Clipboard", GUILayout.Width(100f));
        if (GUILayout.Button("Copy"))
        {
            SystemUtility.Instance.SetClipboard(content);
        }
        if (GUILayout.Button("Paste"))
        {
            // The clipboard text arrives through a callback that overwrites content, which shows
            // the next time the field is drawn.
            SystemUtility.Instance.GetClipboard(x => content = x);
        }
        GUILayout.EndHorizontal();
        GUI.DragWindow();
    }
}
