// Stand-in of the Spine runtime (Spine, Spine.Unity): only the type names that src names and does not hold; no behaviour.
namespace Spine
{
    public class Skin { }
    public class Skeleton { }
    public class Event { }
    public class ExposedList<T> { }
    public class AnimationState { }
    public class AtlasPage { }
    public class BoundingBoxAttachment { }
    public class ClippingAttachment { }
    public class MeshAttachment { }
    public class PathAttachment { }
    public class PointAttachment { }
    public class RegionAttachment { }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset { }
    public class SkeletonRenderer { }
    public class MeshGenerator { }
}
