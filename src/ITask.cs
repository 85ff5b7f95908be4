/// <summary>
/// A start-up step run by StartupController: StartTask begins it, Progress goes from 0 to 1 and
/// IsDone tells the controller to start the next one.
/// </summary>
public interface ITask
{
    float Progress { get; }
    bool IsDone { get; }
    void StartTask();
}
