/*
 * Runs the configured ITask workers one after another and merges their progress into one weighted
 * Progress value, registered with the binding manager as the "Startup" source. Awake turns the
 * weights into shares and queues the tasks, and Start launches the first one. Update then polls
 * the current task each frame: it starts the next task when the current one is done, and otherwise
 * adds the current task's scaled progress to the shares already completed.
 */
using Gravity.DataBinding;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartupController : BindableMonoBehaviour {

    [System.Serializable]
    public class TaskConfig {
        /// <summary>
        /// Must carry a component that implements ITask. Weight is its relative share of the
        /// overall progress.
        /// </summary>
        public GameObject worker;
        public float weight = 1f;
        internal float percentage;
    }

    public bool enableDebug = true;
    public List<TaskConfig> configs;
    private ITask currentTask;
    private Queue<ITask> pendingList;
    private Dictionary<ITask, TaskConfig> configDictionary;
    private float progress;
    private float doneProgress;
    private bool done;

    private void Awake() {
        configDictionary = new Dictionary<ITask, TaskConfig>();

        pendingList = new Queue<ITask>();
        float totalWeight = 0f;
        foreach (var config in configs) {
            totalWeight += config.weight;
        }

        foreach (var config in configs) {
            // For example, weights 1 and 3 give a total of 4, so the shares are 0.25 and 0.75.
            config.percentage = config.weight / totalWeight;

            ITask task = config.worker.GetComponent<ITask>();
            // Skipped workers still count in totalWeight, so their share is only made up when
            // Progress is set to 1 at the end.
            if (task == null) {
                Debug.LogWarningFormat("Invalid worker {0}", config.worker.name);
                continue;
            }

            pendingList.Enqueue(task);
            // If the same ITask component is listed twice, Dictionary.Add throws.
            configDictionary.Add(task, config);
        }
    }

    private void Start() {
        StartNextTask();

        BindingManager.Instance.AddSource(this, "Startup");
    }

    private void OnDestroy() {
        BindingManager bindingManager = BindingManager.Instance;
        // Skips removal when no binding manager instance is returned.
        if (bindingManager == null) {
            return;
        }
        bindingManager.RemoveSource(this);
    }

    public float Progress {
        get { return progress;  }
        set { SetProperty(ref progress, value, "Progress"); }
    }

    private void Update() {
        if (currentTask != null) {
            if (currentTask.IsDone) {
                StartNextTask();
            }
            else {
                var config = configDictionary[currentTask];
                // With shares 0.25 and 0.75 and the second task half done, Progress is 0.25 + 0.5
                // × 0.75 = 0.625.
                Progress = doneProgress + currentTask.Progress * config.percentage;
            }
        }
    }

    /// <summary>
    /// A task that completes inside StartTask is still advanced only on the next Update, so the
    /// queue moves at most one task per frame.
    /// </summary>
    private void StartNextTask() {
        if (pendingList.Count==0) {
            if (enableDebug) {
                Debug.Log("All done");
            }
            currentTask = null;
            Progress = 1f;
            done = true;

            return;
        }

        // On the first call currentTask is null, so there is no share to add.
        if (currentTask != null) {
            var config = configDictionary[currentTask];
            doneProgress += config.percentage;
            Progress = doneProgress;
        }

        currentTask = pendingList.Dequeue();
        if (enableDebug) {
            var config = configDictionary[currentTask];

            Debug.LogFormat("Start next task {0}", config.worker.name);
        }
        currentTask.StartTask();
    }

}
