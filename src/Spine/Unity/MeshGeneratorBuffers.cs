/*
 * Mesh generation buffers: vertex count, vertex, UV and color arrays, and the generator. Copies of
 * this struct share the same arrays.
 */
using UnityEngine;


namespace Spine.Unity {
	/// <summary>Buffers for <see cref="SkeletonRendererInstruction"/></summary>
	public struct MeshGeneratorBuffers {
		public int vertexCount;
		public Vector3[] vertexBuffer;
		public Vector2[] uvBuffer;
		public Color32[] colorBuffer;
		public MeshGenerator meshGenerator;
	}

}
