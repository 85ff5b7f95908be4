/*
 * Objective fed by KPIType events with int values, exposing completion, tag, callback.
 */
namespace Gravity.DontDance
{
    public interface IObjective
    {
        object Tag { get; }

        bool Completed { get; }

        void ReceiveEvent(KPIType type, int value);

        void OnComplete();
    }
}
