/*
 * Exposes the ISkeletonComponent from the implementing object.
 */
using UnityEngine;

namespace Spine.Unity {
	public interface IHasSkeletonComponent {
		ISkeletonComponent SkeletonComponent { get; }
	}
}
