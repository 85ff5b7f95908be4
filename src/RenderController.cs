/*
 * Keeps a BendController in step with this component: enabling or disabling the component turns
 * bending on or off, Update refreshes the shader each frame, and SetBendDirection drives an
 * Animator integer.
 */
using UnityEngine;
public class RenderController : MonoBehaviour
{
	/// <summary>
	/// Found lazily with FindObjectOfType; Instance logs and returns null when none exists.
	/// </summary>
	private static RenderController instance;

	public BendController bendController;


    public Animator bendAnimator;

	public static RenderController Instance
	{
		get
		{
			if (!instance)
			{
				instance = FindObjectOfType(typeof(RenderController)) as RenderController;
				if (!instance)
				{
					Debug.Log("Can not find RenderController instance");
				}
			}
			return instance;
		}
	}

	private void OnEnable()
	{
		SetEnable(true);
	}

	private void OnDisable()
	{
		SetEnable(false);
	}

    public void Update()
    {
        bendController.UpdateShader();
    }

    public void SetEnable(bool enable)
	{
		if (enable)
		{
			bendController.EnableBend();
		}
		else
		{
			bendController.DisableBend();
		}
	}

    public void SetBendDirection(BendDirection direction)
    {
        // Only Left and Right set -1 and 1; Down, Up and Center all map to 0.
        if (direction == BendDirection.Left)
        {
            bendAnimator.SetInteger("Horizontal", -1);
        }
        else if(direction == BendDirection.Right)
        {
            bendAnimator.SetInteger("Horizontal", 1);
        }
        else
        {
            bendAnimator.SetInteger("Horizontal", 0);
        }
    }

    public enum BendDirection
    {
        Down,
        Up,
        Left,
        Right,
        Center,
    }
}
