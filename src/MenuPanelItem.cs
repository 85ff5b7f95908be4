/*
 * Binds exitCommandPath to this component's write-only Command property through the data context
 * found from contextPoint. OnPhysicExit runs that command, but only when the binding is live and
 * the command allows execution.
 */
using UnityEngine;
using Gravity.DataBinding;

[Binder]
public class MenuPanelItem : MonoBehaviour 
{
    public bool supportPhysicExit;
    public Transform contextPoint;
    public string exitCommandPath;
    Binding binding;
    ICommand command;
    IDataContext dataContext;

    private void Start()
    {
        CreateBinding();
    }

    private void OnDestroy()
    {
        // A binding exists only when a path was set, matching the early return in CreateBinding.
        if (string.IsNullOrEmpty(exitCommandPath))
        {
            return;
        }
        BindingUtility.RemoveBinding(binding, dataContext);
    }

    private void CreateBinding()
    {
        if (string.IsNullOrEmpty(exitCommandPath))
        {
            return;
        }
        binding = new Binding(exitCommandPath, this, "Command");
        binding.Flags = Binding.ControlFlags.ResetTargetValue;
        if (contextPoint == null)
        {
            // With no explicit point, the data context is looked up from this object's own
            // transform.
            contextPoint = transform;
        }
        BindingUtility.AddBinding(binding, contextPoint, out dataContext);
    }

    public ICommand Command { set { command = value; } }

    public void OnPhysicExit()
    {
        if (binding == null)
        {
            return;
        }
        if (binding.IsBound && command != null && command.CanExecute())
        {
            command.Execute();
        }
    }
}
