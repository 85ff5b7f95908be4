/*
 * Plays a timed splash sequence by laying the configured actions end to end on one timeline.
 * ResetAction gives each action a start time equal to the sum of the durations before it, queues
 * the actions, and runs the first one at once. Update ticks a shared Timer and calls Advance
 * whenever the current action's end time has passed. Advance drops the finished action and
 * executes the next, and when none is left OnEnd loads the "Start" scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashController : MonoBehaviour {

    [System.Serializable]
    public class Action {
        public float duration;
        public string stringValue;
        public SplashController.Function function;
        /// <summary>
        /// Start offset in seconds, assigned by ResetAction.
        /// </summary>
        internal float time;
    }
    public enum Function {
        ChangeMenu,
    }

    public bool enableDebug = true;
    public Action[] actions;
    /// <summary>
    /// Left as the default struct, so its parameterless Update adds scaled Time.deltaTime.
    /// </summary>
    private Timer timer;

    private Action current;
    private List<Action> pendingActionList;
    private float totalTimer;
    private bool end;

    private void Start() {
        pendingActionList = new List<Action>();

        ResetAction();
    }

    private void Update() {
        timer.Update();

        // If a long frame covers several action ends, this loop advances through all of them in
        // the same frame.
        while (current != null) {
            if (timer.Exceed(current.time + current.duration) == false) {
                break;
            }
            Advance();
        }
    }

    private void ResumeGame() {
        if (end == false) {
            return;
        }
        // Reached only through OnEnd, which sets end first.
        SceneManager.LoadScene("Start");
    }

    private void ResetAction() {
        pendingActionList.Clear();

        // With durations 2, 3 and 1, the start times become 0, 2 and 5. The second action runs
        // once elapsed reaches 2, the third at 5, and OnEnd fires at 6.
        foreach (var action in actions) {
            action.time = totalTimer;
            totalTimer += action.duration;
            pendingActionList.Add(action);
        }
        pendingActionList.Sort((lhs, rhs)=> {
            return lhs.time.CompareTo(rhs.time);
        });

        current = null;
        Advance();
    }

    private void Advance() {
        // On the first call current is null, so nothing is removed.
        pendingActionList.Remove(current);

        current = GetCurrentAction();
        if (current == null) {
            OnEnd();
            return;
        }
        ExecuteAction(current);
    }

    private void OnEnd() {
        if (enableDebug) {
            Debug.LogFormat("OnEnd, elapsed={0}", timer.Elapsed);
        }
        end = true;

        ResumeGame();
    }

    private Action GetCurrentAction() {
        if (pendingActionList.Count==0) {
            return null;
        }
        return pendingActionList[0];
    }

    private void ExecuteAction(Action action) {
        switch (action.function) {
            
            // Pushes stringValue as a screen state name.
            case Function.ChangeMenu: {
                ScreenManagerEx.Instance.PushState( action.stringValue);
            }
            break;

            default: {
                Debug.LogErrorFormat("Unhandled function {0}", action.function);
            }
            break;
        }

        if (enableDebug) {
            Debug.LogFormat("Execute action={0}, value={1}, elapsed={2}",
                 action.function, action.stringValue, timer.Elapsed);
        }
    }
}
