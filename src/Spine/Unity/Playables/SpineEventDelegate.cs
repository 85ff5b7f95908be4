using UnityEngine;
using UnityEngine.Playables;

namespace Spine.Unity.Playables {

	/// <summary>Event type used in AnimationTrackAssets that extend <see cref="SpineAnimationStateBehaviour"/></summary>
	public delegate void SpineEventDelegate (Event e);

}
