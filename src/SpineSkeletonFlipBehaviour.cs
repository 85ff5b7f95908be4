/*
 * Clip data holding X and Y flip flags, supplied through SpineSkeletonFlipClip's template.
 */
using UnityEngine.Playables;

[System.Serializable]
public class SpineSkeletonFlipBehaviour : PlayableBehaviour
{
    public bool flipX = false;
    public bool flipY = false;
}
