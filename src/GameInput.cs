/*
 * Merges axis and button input with touch gestures into bitmasks of VirtualButton flags. Update
 * rebuilds the held-button mask from the InputConfig table after saving the previous one. The
 * TouchInput event handlers set bits in a separate gesture mask, which LateUpdate moves to the
 * previous slot and clears. IsButtonDown reports a bit that is set now but was clear before, for
 * either source, and EnableInput gates both setting and reading.
 */
using UnityEngine;

public class GameInput : MonoBehaviour
{
    [SerializeField]
    private bool enableInput;
    public bool EnableInput
    {
        get
        {
            return enableInput;
        }
        set
        {
            enableInput = value;
        }
    }

	/// <summary>
	/// Assigned in Awake and cleared in OnDisable; Instance falls back to FindObjectOfType and
	/// returns null, after logging, when no GameInput is found.
	/// </summary>
	private static GameInput instance;

	public static GameInput Instance
	{
		get
		{
			if (!instance)
			{
				instance = FindObjectOfType(typeof(GameInput)) as GameInput;
				if (!instance)
				{
					Debug.Log("Can not find GameInput instance");
				}
			}
			return instance;
		}
	}

	public InputConfig[] inputConfigs;
	public TouchInput touchInput;
	public bool enableDebug;

	VirtualButton currentButtonState;
	VirtualButton lastButtonState;

	VirtualButton currentSwipeState;
	VirtualButton lastSwipeState;

	void OnDisable()
	{
		instance = null;
	}

	void Awake()
	{
		instance = this;

		// touchInput must be assigned before Awake runs; OnDestroy removes these same handlers.
		touchInput.OnSwipe += HandleSwipe;
		touchInput.OnDoubleTap += HandleDoubleTap;
		touchInput.OnSingleTap += HandleSingleTap;
	}

	void OnDestroy()
	{
		touchInput.OnSwipe -= HandleSwipe;
		touchInput.OnDoubleTap -= HandleDoubleTap;
		touchInput.OnSingleTap -= HandleSingleTap;
	}

	void Update()
	{
		// The previous frame's mask is saved before rebuilding, which IsButtonDown needs to detect
		// the press edge.
		lastButtonState = currentButtonState;
		currentButtonState = VirtualButton.None;

		foreach (InputConfig inputConfig in inputConfigs)
		{
			// Negative and Positive configs count as pressed only by the sign of the raw axis, so
			// a value of exactly 0 sets nothing; AxisInput.None configs never match here.
			if (inputConfig.axisInput == AxisInput.Negative || inputConfig.axisInput == AxisInput.Positive)
			{
				float value = Input.GetAxisRaw(inputConfig.axisName);
				if ((inputConfig.axisInput == AxisInput.Negative && value < 0) ||
					(inputConfig.axisInput == AxisInput.Positive && value > 0))
				{
					SetButton(inputConfig.input, true, ref currentButtonState);
				}
			}

			if (inputConfig.axisInput == AxisInput.Button)
			{
				if (Input.GetButton(inputConfig.axisName))
				{
					SetButton(inputConfig.input, true, ref currentButtonState);
				}
			}
		}
	}

	void LateUpdate()
	{
		// Gesture bits set by the handlers during a frame become the previous mask here, and the
		// current gesture mask starts the next frame empty.
		lastSwipeState = currentSwipeState;
		currentSwipeState = VirtualButton.None;
	}

	void SetButton(VirtualButton button, bool pressed, ref VirtualButton state)
	{
        // With input disabled no bit is set, so the masks stay empty for those frames.
        if (!enableInput)
		{
			return;
		}

		if (pressed)
		{
			state = state | button;
		}
		else
		{
			state = state & ~button;
		}
	}

	public bool IsButtonDown(VirtualButton button)
	{
        if (!enableInput)
		{
			return false;
		}
		// Example with Left = 1: previous 0 and current 1 gives true; on the next frame both are 1
		// and it gives false.
		return (((lastButtonState & button) == 0) && ((currentButtonState & button) != 0))
				|| (((lastSwipeState & button) == 0) && ((currentSwipeState & button) != 0));
	}

	void HandleSwipe(TouchInput.SwipeDirection direction)
	{
		SwipeInput swipeInput = ConvertToSwipeInput(direction);
		foreach (InputConfig inputConfig in inputConfigs)
		{
			// Configs without a swipe gesture are skipped first, which also means a None direction
			// never matches anything.
			if (inputConfig.swipeInput == SwipeInput.None)
			{
				continue;
			}
			else if (inputConfig.swipeInput == swipeInput)
			{
				SetButton(inputConfig.input, true, ref currentSwipeState);
			}
		}
	}

	void HandleSingleTap()
	{
		foreach (InputConfig inputConfig in inputConfigs)
		{
			if (inputConfig.swipeInput == SwipeInput.SingleTap)
			{
				SetButton(inputConfig.input, true, ref currentSwipeState);
			}
		}
	}

	void HandleDoubleTap()
	{
		foreach (InputConfig inputConfig in inputConfigs)
		{
			if (inputConfig.swipeInput == SwipeInput.DoubleTap)
			{
				SetButton(inputConfig.input, true, ref currentSwipeState);
			}
		}
	}

	SwipeInput ConvertToSwipeInput(TouchInput.SwipeDirection direction)
	{
		SwipeInput input = SwipeInput.None;

		switch (direction)
		{
			case TouchInput.SwipeDirection.Up:
				input = SwipeInput.SwipeUp;
				break;
			case TouchInput.SwipeDirection.Down:
				input = SwipeInput.SwipeDown;
				break;
			case TouchInput.SwipeDirection.Left:
				input = SwipeInput.SwipeLeft;
				break;
			case TouchInput.SwipeDirection.Right:
				input = SwipeInput.SwipeRight;
				break;
			case TouchInput.SwipeDirection.None:
				input = SwipeInput.None;
				break;
			default:
				Debug.LogError("Unhandled swipe direction " + direction);
				break;
		}

		return input;
	}

	[System.Flags]
	public enum VirtualButton
	{
		/// <summary>
		/// Each value is its own bit, so held buttons combine, for example Left | Up = 5.
		/// </summary>
		None = 0,
		Left = 1 << 0,
		Right = 1 << 1,
		Up = 1 << 2,
		Down = 1 << 3,
        Bomb = 1 << 4,
        Skill = 1 << 5,
        SingleTap = 1 << 6,
	}

	public enum AxisInput
	{
		None = 0,
		Negative = 1,
		Positive = 2,
		Button = 3
	}

	public enum SwipeInput
	{
		None = 0,
		SwipeUp = 1,
		SwipeDown = 2,
		SwipeLeft = 3,
		SwipeRight = 4,
		SingleTap = 5,
		DoubleTap = 6,
	}

	[System.Serializable]
	public class InputConfig
	{
		public VirtualButton input;
		public AxisInput axisInput;
		public string axisName;
		public SwipeInput swipeInput;
	}
}
