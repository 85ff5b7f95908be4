using UnityEngine;

// Interprets raw touch inputs into higher-level game input actions.
// For example swiping up with a thumb, which could be interpreted as pressing the up button.
public class TouchInput : MonoBehaviour
{
	private class Swipe
	{
		public Vector3 start;
		public Vector3 end;
		public float startTime;
		public float endTime;
	}

	public enum SwipeDirection
	{
		Up,
		Down,
		Left,
		Right,
		None
	}

	[System.Serializable]
	public class InputInfo
	{
		public float minDistance = 0.1f;
		public float doubleTapDuration = 0.3f;
	}

	public InputInfo swipeInfo;
	public float swipeDownwardsWeight;
	public float swipeHorizontalWeight;
	public float swipeUpwardsWeight;

	public bool AcceptInput { get; set; }

	/// <summary>
	/// Created on Began and set to null once a swipe fires or while input is refused, which stops
	/// that touch from later counting as a tap.
	/// </summary>
	private Swipe currentSwipe;

	private float lastTapTime;
	private bool wasDoubleTapped;
    
	public event System.Action OnDelayedSingleTap;
	public event System.Action OnDoubleTap;
	public event System.Action OnSingleTap;
	public event System.Action<SwipeDirection> OnSwipe;
	public event System.Action<Vector3> OnTapScreen;

	void Awake()
	{
		AcceptInput = true;
	}

	void Update()
	{
		if (AcceptInput)
		{
			HandleControls();
		}
		else
		{
			// Refusing input drops any half-finished swipe and the double-tap state, so a touch
			// begun earlier cannot finish as a gesture later.
			if (currentSwipe != null || wasDoubleTapped)
			{
				currentSwipe = null;
				wasDoubleTapped = false;
			}
		}
	}

	void HandleControls()
	{
		if (Input.touchCount > 0)
		{
			// Only the first touch is read.
			Touch touch = Input.touches[0];
			if (touch.phase == TouchPhase.Began)
			{
				currentSwipe = new Swipe();
				currentSwipe.start = touch.position;
				currentSwipe.startTime = Time.realtimeSinceStartup;
			}

			if (touch.phase == TouchPhase.Moved
				|| touch.phase == TouchPhase.Ended
				|| touch.phase == TouchPhase.Canceled)
			{
				if (currentSwipe != null)
				{
					currentSwipe.endTime = Time.realtimeSinceStartup;
					currentSwipe.end = touch.position;

					SwipeDirection direction = AnalyzeSwipe(currentSwipe);
					if (direction != SwipeDirection.None)
					{
						if (OnSwipe != null)
						{
							OnSwipe(direction);
						}

						// Clearing here makes a swipe fire once per touch and keeps the Ended
						// check below from treating it as a tap.
						currentSwipe = null;
					}
				}
			}

			if (touch.phase == TouchPhase.Ended)
			{
				if (currentSwipe != null)
				{
					currentSwipe.endTime = Time.realtimeSinceStartup;
					currentSwipe.end = touch.position;

					// A touch that ends short of minDistance is a tap; Canceled touches never
					// reach this path.
					if (AnalyzeSwipe(currentSwipe) == SwipeDirection.None)
					{
						if (OnTapScreen != null)
						{
							OnTapScreen(touch.position);
						}

						HandleTap();
					}
				}
			}
		}
	}

	void HandleTap()
	{
		if (OnSingleTap != null)
		{
			OnSingleTap();
		}

		// Every tap fires OnSingleTap first. A tap within doubleTapDuration of the previous one
		// fires OnDoubleTap unless that previous tap completed a double: taps at 0, 0.2, 0.4 and
		// 0.6 s with 0.3 give double taps on the second and fourth only.
		if (Time.realtimeSinceStartup < (lastTapTime + swipeInfo.doubleTapDuration))
		{
			if (!wasDoubleTapped)
			{
				if (OnDoubleTap != null)
				{
					OnDoubleTap();
				}

				wasDoubleTapped = true;
			}
			else
			{
				wasDoubleTapped = false;
			}
		}
		else
		{
			wasDoubleTapped = false;
			// Fires at once for a tap that comes after the previous tap's window.
			if (OnDelayedSingleTap != null)
			{
				OnDelayedSingleTap();
			}
		}

		lastTapTime = Time.realtimeSinceStartup;
	}

	SwipeDirection AnalyzeSwipe(Swipe swipe)
	{
		float dpi = Screen.dpi;
		// Screen.dpi is 0 when unknown, so values of 1 or less fall back to 96.
		if( dpi <= 1 )
			dpi = 96;	//simulator

		// Pixel distance over dpi gives inches: at 96 dpi an 8 px drag is about 0.083 and stays
		// below the default 0.1.
		if (Vector2.Distance(swipe.start, swipe.end) / dpi < swipeInfo.minDistance)
		{
			return SwipeDirection.None;
		}

		Vector3 direction = (swipe.end - swipe.start);

		SwipeDirection swipeDirection = SwipeDirection.None;
		float dotProduct;
		float maxAccuracy = 0.0f;
		// Weights are percentages added to 1, so swipeUpwardsWeight 20 gives 1.2; a drag of (50,
		// 45) then scores Up 54 against Right 50, where unweighted Right would win, and ties keep
		// the earlier direction because the tests use >.
		float upwardsWeight = 1.0f + swipeUpwardsWeight * 0.01f;
		float downwardsWeight = 1.0f + swipeDownwardsWeight * 0.01f;
		float horizontalWeight = 1.0f + swipeHorizontalWeight * 0.01f;
		dotProduct = Vector3.Dot(direction, Vector3.up * upwardsWeight);
		if (dotProduct > maxAccuracy)
		{
			maxAccuracy = dotProduct;
			swipeDirection = SwipeDirection.Up;
		}

		dotProduct = Vector3.Dot(direction, Vector3.down * downwardsWeight);
		if (dotProduct > maxAccuracy)
		{
			maxAccuracy = dotProduct;
			swipeDirection = SwipeDirection.Down;
		}

		dotProduct = Vector3.Dot(direction, Vector3.left * horizontalWeight);
		if (dotProduct > maxAccuracy)
		{
			maxAccuracy = dotProduct;
			swipeDirection = SwipeDirection.Left;
		}

		dotProduct = Vector3.Dot(direction, Vector3.right * horizontalWeight);
		if (dotProduct > maxAccuracy)
		{
			maxAccuracy = dotProduct;
			swipeDirection = SwipeDirection.Right;
		}

		return swipeDirection;
	}

}
