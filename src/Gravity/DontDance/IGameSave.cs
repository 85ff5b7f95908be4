/*
 * Declares a versioned save that loads, sets up, and updates from a previous save.
 */
namespace Gravity.DontDance
{
    public interface IGameSave
    {
        string VersionString { get; }

        void Load();

        bool Update(IGameSave last);

        void Setup();
    }
}
