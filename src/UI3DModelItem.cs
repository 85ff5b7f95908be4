/*
 * Pairs a RawImage with its own 100x100 RenderTexture that has no depth buffer, and registers
 * itself with UI3DController at Awake. PrefabName and IsDirty are the data-binding targets, and
 * changing the prefab name raises the dirty flag.
 */
using UnityEngine;
using UnityEngine.Playables;

using UnityEngine.UI;

using Gravity.DataBinding;
using Gravity.DontDance;
using DG.Tweening;
using UnityEngine.EventSystems;


public class UI3DModelItem : MonoBehaviour
{
    public RawImage target;

    internal RenderTexture sourceTexture;
    internal GameObject targetItem;

    #region ugui binding related

    /// <summary>
    /// Is require binding update
    /// </summary>
    private bool isDirty;
    private string prefabName;
    /// <summary>
    /// Binding required data property
    /// </summary>
    public bool IsDirty
    {
        get { return isDirty; }
        set { isDirty = value; }
    }

    public string PrefabName
    {
        get { return prefabName; }
        set
        {
            // Setting the same name again leaves the flag alone, so only real changes request a
            // rebuild.
            if (prefabName != value)
            {
                prefabName = value;
                isDirty = true;
            }
        }
    }

    #endregion

    private void Awake()
    {
        // target must be assigned in the inspector, since it is used here in Awake.
        sourceTexture = new RenderTexture(100, 100, 0);
        target.texture = sourceTexture;
        // Starts dirty so the first update after registration renders the model.
        isDirty = true;
        UI3DController.Instance.RegisterItem(this);
    }
}
