/*
 * Thin null-tolerant wrappers over BindingManager for registering and removing a named binding
 * source; both do nothing when the source or the manager is missing.
 */
using Gravity.DataBinding;

public class BindUtility
{
    public static void AddSource(object source, string name)
    {
        if (source == null)
        {
            return;
        }
        var bindingManager = BindingManager.Instance;
        if (bindingManager != null)
        {
            // First registration wins: if a source is already registered under this name, the new
            // one is silently not added.
            if (bindingManager.GetSource(name) != null)
            {
                return;
            }
            bindingManager.AddSource(source, name);
        }
    }

    public static void RemoveSource(object source)
    {
        if (source == null)
        {
            return;
        }
        var bindingManager = BindingManager.Instance;
        if (bindingManager != null)
        {
            bindingManager.RemoveSource(source);
        }
    }
}
