using System;

namespace Gravity.DataBinding
{
    /// <summary>
    /// A view-model value that a view binds to fire an animator trigger: SetTrigger raises
    /// Triggered for whoever is bound to it.
    /// </summary>
    public class AnimatorTrigger
    {
        public event Action Triggered;

        public void SetTrigger()
        {
            var handler = Triggered;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
