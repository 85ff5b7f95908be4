/*
 * Binds two data-context paths onto the UI3DModelItem on the same GameObject. The value at
 * prefabNamePath goes through the Text property into PrefabName, and the value at dirtyPath goes
 * through Dirty into IsDirty. The bindings are created in Start and removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Gravity.DataBinding;
using AssetBundles;
using Gravity.DataBinding.Converter;

public class UI3DModelItemBinder : MonoBehaviour
{
    public string dirtyPath;
    public string prefabNamePath;


    private UI3DModelItem target;
    private List<IBinding> bindingList;
    private IDataContext dataContext;

    /// <summary>
    /// These write-only properties are the member names given to Binding ("Text", "Dirty"), and
    /// each one forwards the bound value to the target item.
    /// </summary>
    public object Text
    {
        set { SetText(value); }
    }

    public bool Dirty
    {
        set { SetDirty(value); }
    }

    private void Start()
    {
        target = GetComponent<UI3DModelItem>();

        if (target == null)
        {
            Debug.LogError("Require Text Component", gameObject);
            return;
        }

        CreateBinding();
    }

    private void OnDestroy()
    {
        BindingUtility.RemoveBinding(bindingList, dataContext);
    }

    private void CreateBinding()
    {
        bindingList = new List<IBinding>();

        // Binding targets this component by property name, so renaming Text or Dirty breaks the
        // binding without a compile error.
        var binding = new Binding(prefabNamePath, this, "Text");
        bindingList.Add(binding);

        binding = new Binding(dirtyPath, this, "Dirty");
        bindingList.Add(binding);

        // The data context is resolved from this transform and kept so that OnDestroy can detach
        // the same bindings.
        BindingUtility.AddBinding(bindingList, transform, out dataContext);
    }

    private void SetText(object value)
    {
        // A direct cast: a bound value that is not a string throws InvalidCastException, and null
        // passes through as a null name.
        target.PrefabName = (string)value;
    }

    private void SetDirty(bool value)
    {
        target.IsDirty = value;
    }
}
