/*
 * Moves a spawned item along a Bezier path from a start position to a target position, driven by a
 * small state machine. StartFlyingFromUI2UI enters Flying directly, or enters Prepare first, where
 * a rigidbody spins under random torque for holdTime before a delayTime pause and then the flight.
 * Each state entry creates a fresh Timer. The flight lasts duration and can scale and rotate the
 * item toward end values; when it finishes, it runs CompleteAction and then destroys or
 * deactivates the object. Each instance registers its GameObject with UIItemFlyManager in Awake.
 */
using System;
using DG.Tweening;
using Gravity;
using Gravity.DataBinding;
using UnityEngine;
using UnityEngine.UI;
public class UIFlyItem : MonoBehaviour
{

    public enum FlyStateType
    {
        None,
        Prepare,
        Flying,
        Delay
    }

    public float duration; //飞行时间
    public float constValue; //飞行轨迹起始控制点偏移量
    public Vector2 handleInRange = new Vector2(-1, 1); //飞行轨迹起始控制点偏移随机范围
    public bool mainMenu; //是否应用于主页用户界面飞行
    public bool onlyDisable; //销毁模式
    public float holdTime;
    public float delayTime;
    public float torqueForce;
    public bool enableScale; //结束状态修改缩放
    public Vector3 targetScale;
    public Vector3 scaleOffset;
    public bool enableRotation; //结束状态修改旋转
    [Rotation]
    public Quaternion targetRotation;
    public UnityEngine.UI.Image icon;

    public string valueConverterName;

    public bool enableActionList;

    /// <summary>
    /// Multiplies scaleOffset to shrink the item at flight start; e.g. offset (0.1,0.1,0) with
    /// index 2 gives scale (0.8,0.8,1).
    /// </summary>
    internal float indexOffset;
    internal Action CompleteAction;
    private bool enableFlying;
    private Timer timer;

    private Vector3 startPosition;
    private Vector3 targetPosition;
    private Vector3 currentHandleIn;

    private FlyStateType flyState;

    public FlyStateType FlyState
    {
        get => flyState; set
        {
            // Setting the current state again is ignored, so no new timer is created.
            if (flyState == value)
            {
                return;
            }

            this.flyState = value;

            switch (flyState)
            {
                case FlyStateType.None:
                    break;
                case FlyStateType.Prepare:
                    timer = new Timer(this.holdTime, false);
                    // A random unit direction fixed for this hold phase; UpdateHoldState applies
                    // torque along it.
                    this.forceDirection = UnityEngine.Random.onUnitSphere;
                    if (rigidbody)
                    {
                        rigidbody.isKinematic = false;
                        rigidbody.WakeUp();
                    }
                    break;
                case FlyStateType.Flying:
                    timer = new Timer(duration, false);
                    if (rigidbody)
                    {
                        // Kinematic during flight, so physics does not act against the position
                        // written each frame.
                        rigidbody.isKinematic = true;
                    }
                    this.transform.localScale = Vector3.one - scaleOffset * indexOffset;
                    break;
                case FlyStateType.Delay:
                    timer = new Timer(delayTime, false);
                    break;
                default:
                    break;
            }
        }
    }

    private Vector3 forceDirection;

    private new Rigidbody rigidbody;

    private void Awake()
    {
        UIItemFlyManager.Instance.RegisterFlyItem(gameObject);
    }

    private void FixedUpdate()
    {
        UpdateHoldState();
    }
    private void Update()
    {
        // Delay runs before flying, so a delay that ends this frame advances the flight in the
        // same frame.
        UpdateDelay();
        UpdateFlyingState();

        // FixedUpdate does not run while timeScale is zero, so the hold phase is advanced here
        // instead to keep it from stalling.
        if (MathUtility.Approximately(Time.timeScale, 0, 0.001f))
        {
            UpdateHoldState();
        }
    }

    public void StartFlyingFromUI2UI(Vector3 srcPosition,
        Vector3 destPosition, Action action,bool enablePrepare = false)
    {
        // Looked up on every start; null when there is no Rigidbody child, in which case the hold
        // phase only waits.
        this.rigidbody = GetComponentInChildren<Rigidbody>();
        if (!enablePrepare)
        {
            FlyState = FlyStateType.Flying;
            // Recreated explicitly because the FlyState setter skips creating a timer when the
            // state is unchanged.
            this.timer = new Timer(this.duration, false);
        }
        else
        {
            FlyState = FlyStateType.Prepare;
            this.timer = new Timer(this.holdTime, false);
        }
        transform.position = srcPosition;
        this.startPosition = srcPosition;
        this.targetPosition = destPosition;
        enableFlying = true;
        CompleteAction = action;
        float deltaX  = UnityEngine.Random.Range(this.handleInRange.x,
             this.handleInRange.y);
        // Start handle offset: a random x within handleInRange and a fixed height constValue, so
        // each item curves differently.
        this.currentHandleIn = new Vector3(deltaX , constValue, 0);
    }

    public void SetIcon(string iconName)
    {
        if (this.icon == null)
        {
            return;
        }
        var iconProvider = ValueConverterProvider.Instance
            .GetValueConverter(valueConverterName);
        this.icon.sprite = iconProvider.Convert(iconName, typeof(Sprite)) as Sprite;
    }

    private void UpdateFlyingState()
    {
        if (this.FlyState != FlyStateType.Flying)
        {
            return;
        }

        float nomalizedTime;
        // Flights outside the main menu use unscaled time and keep moving while timeScale is zero.
        if (!mainMenu)
        {
            timer.Update(Time.unscaledDeltaTime);
        }
        else
        {
            timer.Update();
        }
        nomalizedTime = timer.NormalizedTime;
        // The second control point equals the target, so the path leaves start heading toward
        // start + currentHandleIn and ends at targetPosition at normalized time 1.
        transform.position = BezierCurvy.Bezier(
              startPosition + currentHandleIn,
              startPosition, targetPosition,
              targetPosition, nomalizedTime);
        if (enableScale)
        {
            transform.localScale = Vector3
              .Lerp(Vector3.one, targetScale, nomalizedTime);
        }
        if (enableRotation)
        {
            // Lerps from the current rotation each frame, so it approaches targetRotation faster
            // than linearly and equals it when t reaches 1.
            transform.localRotation = Quaternion.Lerp(transform.localRotation, targetRotation, nomalizedTime);
        }
        if (timer.IsEnd)
        {
            // The callback runs before the object is destroyed or deactivated.
            CompleteAction?.Invoke();
            enableFlying = false;
            if (!onlyDisable)
            {
                Destroy(this.gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }
            // Reset to None, so a deactivated item stops updating and can enter a state again
            // later.
            FlyState = FlyStateType.None;
        }
    }

    private void UpdateDelay()
    {
        if (FlyState != FlyStateType.Delay)
        {
            return;
        }
        timer.Update(Time.unscaledDeltaTime);
        if (timer.IsEnd)
        {
            FlyState = FlyStateType.Flying;
        }
    }
    private void UpdateHoldState()
    {
        if (FlyState != FlyStateType.Prepare)
        {
            return;
        }

        if (!mainMenu)
        {
            timer.Update(Time.unscaledDeltaTime);
        }
        else
        {
            timer.Update();
        }

        if (rigidbody)
        {
            rigidbody.AddTorque(torqueForce * forceDirection);
        }
        if (timer.IsEnd)
        {
            FlyState = FlyStateType.Delay;
        }
    }
}
