/*
 * Exposes an untyped RendererObject from the implementing object.
 */
namespace Spine
{
    public interface IHasRendererObject
    {
        object RendererObject { get; }
    }
}
