/*
 * Relative mode adds the component's own value to the base it is given, and Override ignores the
 * base. For example, base 20 with value 3 gives 23 in Relative mode and 3 in Override. Renderers,
 * including those on inactive children, are cached in Awake, so children added later are not
 * updated.
 */
using UnityEngine;

// Applies a sorting order to the canvas and to the renderers of all children
public class SortingGroupModifier : MonoBehaviour
{
    public enum ModifyType
    {
        Relative,
        Override,
    }

    public ModifyType modifyType;
    public int value;

    public bool applyToRenderers = true;
    private Renderer[] renderers;

    private Canvas canvas;

    void Awake()
    {
        if (applyToRenderers)
        {
            renderers = GetComponentsInChildren<Renderer>(true);
        }

        canvas = GetComponent<Canvas>();
    }

    public void ApplySortingOrder(int baseValue)
    {
        int finalSortingOrder = 0;
        if (modifyType == ModifyType.Relative)
        {
            finalSortingOrder = baseValue + value;
        }
        else if (modifyType == ModifyType.Override)
        {
            finalSortingOrder = value;
        }

        if (applyToRenderers && renderers != null)
        {
            foreach (var renderer in renderers)
            {
                renderer.sortingOrder = finalSortingOrder;
            }
        }
        if (canvas != null)
        {
            canvas.sortingOrder = finalSortingOrder;
        }
    }
}
