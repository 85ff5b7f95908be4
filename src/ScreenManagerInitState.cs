/*
 * Restores the saved screen history once, on the first Update, unless the tutorial is enabled. It
 * loads the GlobalManager memento into ScreenManagerEx and reopens the saved message box. It then
 * clears the memento so it is not applied again.
 */
using UnityEngine;

public class ScreenManagerInitState : MonoBehaviour
{
    bool IsInit;
    private void Update()
    {
        if (IsInit == true)
        {
            return;
        }
        // The flag is set before the tutorial check, so the restore is skipped for good when the
        // tutorial is on.
        IsInit = true;
        
		if(TutorialGuideManager.Instance.CheckTutorialEnabled())
			return;
        
        var screenManager = ScreenManagerEx.Instance;

        var memento = GlobalManager.Instance.StateMementtoSave;
        if (memento == null || memento.stateList.Count == 0)
        {
            return;
        }

        screenManager.SetStateStackMemento(memento);
        if (!string.IsNullOrEmpty(memento.messageBox))
        {
            // These two named boxes go through PendingOpen; every other name is opened
            // immediately.
            if(memento.messageBox == "LevelBeginMessagebox" || memento.messageBox == "GachaboxMessagebox")
            {
    		    MessageBoxManager.Instance.PendingOpen(memento.messageBox, new MessageBoxManager.MessageBoxArgs(), 0);
            }
            else
            {
    		    MessageBoxManager.Instance.Open(memento.messageBox, new MessageBoxManager.MessageBoxArgs());
            }
        }
        memento.Reset();
    }
}
