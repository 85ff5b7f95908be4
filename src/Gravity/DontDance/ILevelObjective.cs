/*
 * Adds per-level completion to IObjective: a callback and a current-level flag.
 */
namespace Gravity.DontDance
{
    public interface ILevelObjective : IObjective
    {
        void OnCurrentComplete();

        bool CurrentLevelCompleted { get; }
    }
}
