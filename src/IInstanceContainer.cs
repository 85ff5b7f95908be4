using UnityEngine;

// Owner of pooled instances: takes an instance back when it has done its work (ViewFlyItem after its flight).
public interface IInstanceContainer
{
    void Recycle(GameObject instance);
}
