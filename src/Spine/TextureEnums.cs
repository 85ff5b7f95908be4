/*
 * Texture format, wrap and filter options. All values are implicit, so Alpha, MirroredRepeat and
 * Nearest are each 0.
 */
namespace Spine
{
    public enum Format
    {
        Alpha, Intensity, LuminanceAlpha, RGB565, RGBA4444, RGB888, RGBA8888
    }

    public enum TextureWrap
    {
        MirroredRepeat, ClampToEdge, Repeat
    }

    public enum TextureFilter
    {
        Nearest, Linear, MipMap, MipMapNearestNearest, MipMapLinearNearest, MipMapNearestLinear, MipMapLinearLinear
    }
}
