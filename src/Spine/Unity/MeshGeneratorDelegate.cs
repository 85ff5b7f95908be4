using UnityEngine;

namespace Spine.Unity {
	/// <summary>Delegate used for advanced modification of the <see cref="SkeletonRenderer"/>.
	/// This is the main control component for rendering a .skel in Unity.</summary>
	public delegate void MeshGeneratorDelegate (MeshGeneratorBuffers buffers);
}
