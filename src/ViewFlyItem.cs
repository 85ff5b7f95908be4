/*
 * Moves an object from a start position to an end position along a Bezier curve over duration
 * seconds, driven from Update. A StartFlying overload stores the endpoints, the handle offset, an
 * optional owning container and a completion action, and creates a Timer. When the timer ends, the
 * action runs and flying stops. The object then goes back to its container or, without one, is
 * disabled after delayDisable seconds or destroyed.
 */
using UnityEngine;
using System;
using System.Collections;

public class ViewFlyItem : MonoBehaviour
{
    public float duration;
    /// <summary>
    /// Range for the handle's x offset, drawn at random per flight unless disableRandom is set, in
    /// which case x alone is used; constValue and zValue give the handle's y and z.
    /// </summary>
    public Vector2 handleInRange = new Vector2(-1, 1);
    public float constValue;
    public float zValue;

    [Header("Intro Para")]
    public Transform startPoint;
    public Transform endPoint;
    public bool onlyDisable;
    public bool disableRandom;
    public float delayDisable;
    internal Action CompleteAction;

    private bool enableFlying;
    private Timer timer;
    private Vector3 startPosition;
    private Vector3 targetPosition;
    private Vector3 currentHandleIn;
    private IInstanceContainer container;

    void Update()
    {
        UpdateFlyingState();
    }
    
    /// <summary>
    /// Flies between the inspector points with no container and no action, so the flight ends in a
    /// disable or a destroy.
    /// </summary>
    public void StartFly()
    {
        gameObject.SetActive(true);
        transform.position = startPoint.position;
        StartFlying(null, startPoint.position, endPoint.position, null);
    }

    public void StartFlying(IInstanceContainer owner, Vector3 srcPosition, Vector3 destPosition, Action action)
    {
        transform.position = srcPosition;
        startPosition = srcPosition;
        targetPosition = destPosition;
        enableFlying = true;
        CompleteAction = action;
        var coord = disableRandom 
            ? handleInRange.x : UnityEngine.Random.Range(handleInRange.x, handleInRange.y);
        currentHandleIn = new Vector3(coord, constValue, zValue);
        container = owner;
        timer = new Timer(duration, false);
    }

    /// <summary>
    /// Works like the other overload, but takes the handle offset directly instead of drawing it
    /// from handleInRange.
    /// </summary>
    public void StartFlying(IInstanceContainer owner, Vector3 handleIn, Vector3 srcPosition, Vector3 destPosition, Action action)
    {
        transform.position = srcPosition;
        startPosition = srcPosition;
        targetPosition = destPosition;
        enableFlying = true;
        CompleteAction = action;
        currentHandleIn = handleIn;
        container = owner;
        timer = new Timer(duration, false);
    }

    void UpdateFlyingState()
    {
        if (!enableFlying) return;
        
        timer.Update();
        // The first control point is the start plus the handle offset, and the target position
        // fills both final arguments.
        transform.position = BezierCurvy.Bezier(startPosition + currentHandleIn,
            startPosition, targetPosition, targetPosition, timer.NormalizedTime);
        
        if (timer.IsEnd)
        {
            // The action runs before the object is recycled, disabled or destroyed.
            if (null != CompleteAction)
            {
                CompleteAction();
            }
            enableFlying = false;
            if (null != container)
            {
                container.Recycle(this.gameObject);
            }
            else
            {
                if (onlyDisable)
                {
                    StartCoroutine(DelayDisable());
                }
                else
                {
                    Destroy(this.gameObject);
                }
            }
        }
    }

    IEnumerator DelayDisable()
    {
        yield return new WaitForSeconds(delayDisable);
        gameObject.SetActive(false);
    }
}
