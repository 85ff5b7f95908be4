/*
 * Forwards enable, disable and per-frame update calls to an assigned RenderController, in edit
 * mode as well as play mode, and does nothing while no controller is set.
 */
using UnityEngine;

//only use for debug
[ExecuteInEditMode]
public class DebugRenderController : MonoBehaviour
{
    public RenderController controller;

    void OnEnable()
    {
        if (controller != null) {
            controller.SetEnable(true);
        }
    }

    void OnDisable()
    {
        if (controller != null)
        {
            controller.SetEnable(false);
        }
    }

    void Update()
    {
        if (controller != null)
        {
            controller.Update();
        }
    }
}
