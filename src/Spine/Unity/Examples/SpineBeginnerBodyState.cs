/*
 * Idle, Running and Jumping body states, with Idle as the default value.
 */
namespace Spine.Unity.Examples {
	public enum SpineBeginnerBodyState {
		Idle,
		Running,
		Jumping
	}
}
