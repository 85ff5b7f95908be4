/*
 * Runs scheduled actions on the frame loop: a task is a coroutine on a TimeService object kept
 * across scene loads, made on first use when the scene holds none.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Gravity.DontDance
{
    public class TimeService : MonoBehaviour
    {
        private static TimeService instance;

        public static TimeService Instance
        {
            get
            {
                if (!instance)
                {
                    instance = FindObjectOfType(typeof(TimeService)) as TimeService;
                    if (!instance)
                    {
                        var go = new GameObject("TimeService");
                        DontDestroyOnLoad(go);
                        instance = go.AddComponent<TimeService>();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// A task that runs the action once the delay has passed in real time.
        /// </summary>
        public IEnumerator CreateScheduledAction(Action action, TimeSpan delay)
        {
            yield return new WaitForRealSeconds((float)delay.TotalSeconds);
            action();
        }

        public void StartTask(IEnumerator task)
        {
            StartCoroutine(task);
        }

        public void StopTask(IEnumerator task)
        {
            StopCoroutine(task);
        }
    }
}
