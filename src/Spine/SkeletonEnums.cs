/*
 * Skeleton enums for attachments, blending, mixing, path constraints, timelines and bone transform
 * modes, all numbered from 0.
 */
namespace Spine
{
    public enum AttachmentType
    {
        Region, Boundingbox, Mesh, Linkedmesh, Path, Point, Clipping
    }

    public enum BlendMode
    {
        Normal, Additive, Multiply, Screen
    }

    public enum MixDirection
    {
        In, Out
    }

    public enum MixPose
    {
        Setup, Current, CurrentLayered
    }

    public enum PositionMode
    {
        Fixed, Percent
    }

    public enum RotateMode
    {
        Tangent, Chain, ChainScale
    }

    public enum SpacingMode
    {
        Length, Fixed, Percent
    }

    internal enum TimelineType
    {
        Rotate = 0, Translate, Scale, Shear,
        Attachment, Color, Deform,
        Event, DrawOrder,
        IkConstraint, TransformConstraint,
        PathConstraintPosition, PathConstraintSpacing, PathConstraintMix,
        TwoColor
    }

    /// <summary>
    /// Flag values combine bits 1, 2 and 4: NoScaleOrReflection is 6 (2|4) and OnlyTranslation is 7
    /// (1|2|4). So (mode &amp; NoScale) != 0 holds for NoScale, NoScaleOrReflection and
    /// OnlyTranslation.
    /// </summary>
    [System.Flags]
    public enum TransformMode
    {
        Normal = 0,
        OnlyTranslation = 7,
        NoRotationOrReflection = 1,
        NoScale = 2,
        NoScaleOrReflection = 6,
    }
}
