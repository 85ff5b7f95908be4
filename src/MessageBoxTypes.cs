// The answer a message box hands its result callback, and what a back-key press on the open box did
// (MessageBoxManager.PhysicExitCurrentMessageBox; NoMessageBox lets the screen handle it).
public enum MessageBoxResult
{
    Yes,
    No,
    Cancel,
}

public enum MessageBoxExitResult
{
    NoMessageBox,
    IgnoreExit,
    Success,
}
