/*
 * Lifecycle contract of parameterless Init, Update and Shutdown calls returning nothing.
 */
namespace Gravity.DontDance
{
    public interface IServer
    {
        void Init();
        void Update();
        void Shutdown();
    }
}
