using Gravity.DataBinding;

public class BindUtility
{
    public static void AddSource(object source, string name)
    {
        if (source == null)
        {
            return;
        }
        var aw = BindingManager.Instance;
        if (aw != null)
        {
            if (aw.GetSource(name) != null)
            {
                return;
            }
            aw.AddSource(source, name);
        }
    }

    public static void RemoveSource(object source)
    {
        if (source == null)
        {
            return;
        }
        var aw = BindingManager.Instance;
        if (aw != null)
        {
            aw.RemoveSource(source);
        }
    }
}
