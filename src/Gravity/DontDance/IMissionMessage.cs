/*
 * Mutable mission progress: mission ID, current counter value and MissionState.
 */
namespace Gravity.DontDance
{
    public interface IMissionMessage
    {
        int MissionID { get; set; }
        int CurrentValue { get; set; }
        MissionState State { get; set; }
    }
}
