/*
 * Gradient scope and direction options, with Global and Vertical as defaults.
 */
namespace UnityEngine.UI.Extensions
{
   public enum GradientMode
   {
        Global,
        Local
   }

   public enum GradientDir
   {
        Vertical,
        Horizontal,
        DiagonalLeftToRight,
        DiagonalRightToLeft
   }
}
