/*
 * Holds the single-method update hook that IConstraint extends.
 */
namespace Spine
{
    /// <summary>
    /// Interface for objects that need updating during the Update phase of Animation.Apply.
    /// </summary>
    public interface IUpdatable
    {
        void Update();
    }
}
