namespace Gravity.DataBinding
{
    /// <summary>
    /// A binding held by a data context, which hands it the context's source.
    /// </summary>
    public interface IBinding
    {
        /// <summary>
        /// True while the whole path resolves from the source.
        /// </summary>
        bool IsBound { get; }

        /// <summary>
        /// Follows the path from source (null unbinds) and reads it.
        /// </summary>
        void Bind(object source);

        /// <summary>
        /// Stops following the source and applies the reset flags.
        /// </summary>
        void Unbind();

        /// <summary>
        /// Reads the path again once after each bind. Data contexts call it in LateUpdate, so a
        /// value assigned without notification right after its source was added still arrives.
        /// </summary>
        void RefreshAfterBind();
    }
}
