/*
 * Plays a timed unlock sequence on a UI element when the tutorial manager says the bound condition
 * is about to unlock. Otherwise it only shows or hides its targets, depending on whether the
 * related system is already unlocked. Start binds Condition and RelateSystem through the data
 * context and picks one of these two modes. Update accumulates unscaled time and fires the
 * ActionItems in list order as each trigger point is reached. An item with enableTarget reveals
 * the targets and calls ResumeState, which saves the condition and returns a highlighted element
 * to its original place. SetToTutorialPanel and LateUpdate share the saved parent and transform
 * values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Gravity.DataBinding;
using DG.Tweening;

public class SystemUnlocker : MonoBehaviour {

    [System.Serializable]
    public class ActionItem {
        public float triggerPoint;
        public Animator animator;
        public string stateName;
        public ParticleSystem fx;
        public string audioName;
        public bool enableTarget;
        public bool setMaterial;
        public bool enableTutorial;

        internal SystemUnlocker owner;

        /// <summary>
        /// Returns false until timer reaches triggerPoint, then fires every configured effect in
        /// order and returns true so Update moves to the next item. Update checks only one item per
        /// frame, so two items with the same trigger point fire on consecutive frames.
        /// </summary>
        public bool DoAction(float timer) {
            if (timer < triggerPoint) {
                return false;
            }

            
            if (animator) {
                animator.Play(stateName);
            }

            ParticleSystemPlayHelper.PlayFx(fx, true);

            // owner is set in Start. Without it, the target and material steps are skipped.
            if (enableTarget && owner) {
                owner.EnableTarget(true);
                owner.ResumeState();
            }

            if (setMaterial && owner) {
                var images = owner.GetComponentsInChildren<Image>();
                foreach (var image in images) {
                    // A null material makes each child Image fall back to Unity's default UI
                    // material.
                    image.material = null;
                }
            }

            if (!string.IsNullOrEmpty(audioName)) {
                GameAudioManager.Instance.PlaySingleAudio(audioName);
            }

            return true;
        }
    }

    public string conditionPath;
    public string relateSystemPath;
    public GameObject[] trueTargets;
    public GameObject[] falseTargets;
    public List<ActionItem> actionList;
    [SerializeField]
    private ConditionTutorialStage condition;
    [SerializeField]
    private ConditionTutorialStage relateSystem;
    public Camera canvasCamera;
    public bool highLightItem;

    /// <summary>
    /// Seconds of unscaled time since the sequence started. It advances only while the unlock mode
    /// is active.
    /// </summary>
    private float timer;
    private bool enableUnlockAction;
    private ActionItem currentActionItem;
    private int currentIndex;

    private List<IBinding> bindingList;
    private IDataContext dataContext;
    private int layerIndex;
    /// <summary>
    /// The saved parent, sibling index, layer, position and scale are written by
    /// SetToTutorialPanel(true) and restored by SetToTutorialPanel(false).
    /// </summary>
    private int sliblingIndex;
    private Transform parentNode;
    private Vector3 localPosition;
    private Vector3 localScale;
    /// <summary>
    /// Ensures the move to the tutorial panel happens once, on the first active Update.
    /// </summary>
    private bool highLightEnabled;

    public ConditionTutorialStage Condition {
        get { return condition; }
        set { condition = value; }
    }

    public ConditionTutorialStage RelateSystem {
        get { return relateSystem; }
        set { relateSystem = value; }
    }

    private void Start() {
        // Without a tutorial manager the component stays idle: no bindings are added, the targets
        // are untouched, and enableUnlockAction stays false.
        if (!TutorialGuideManager.Instance) {
            return;
        }

        if (canvasCamera == null) {
            canvasCamera = FindCanvasCamera(transform);
        }

        dataContext = BindingUtility.FindDataContext(transform);
        bindingList = new List<IBinding>();
        // An empty path leaves the serialized value of that property in place.
        if (!string.IsNullOrEmpty(conditionPath)) {
            bindingList.Add(new Binding(conditionPath, this, "Condition"));
        }
        if (!string.IsNullOrEmpty(relateSystemPath)) {
            bindingList.Add(new Binding(relateSystemPath, this, "RelateSystem"));
        }
        if (dataContext == null) {
            Debug.LogError("Failed to find DataContext", gameObject);
        }
        else {
            dataContext.AddBinding(bindingList);
        }

        foreach (var item in actionList) {
            item.owner = this;
        }

        enableUnlockAction = TutorialGuideManager.Instance.SystemWillUnlock(condition);
        // Unlock mode needs a non-empty actionList, because index 0 is read at once. The targets
        // stay hidden until an enableTarget item reveals them.
        if (enableUnlockAction) {
            currentIndex = 0;
            currentActionItem = actionList[currentIndex];
            EnableTarget(false);
            if (highLightItem) {
                highLightEnabled = false;
                TutorialGuideManager.Instance.useOpaqueMask = true;
            }
            TutorialGuideManager.Instance.UnlockingSystem = true;
        }
        else {
            // Outside unlock mode, the targets simply follow whether relateSystem is already
            // unlocked.
            if (!TutorialGuideManager.Instance.CheckIsUnlocked(relateSystem)) {
                EnableTarget(false);
            }
            else {
                EnableTarget(true);
            }
        }
    }

    private void Update() {
        if (!enableUnlockAction) {
            return;
        }
        if (currentActionItem == null) {
            return;
        }
        if (!highLightEnabled && highLightItem) {
            SetToTutorialPanel(true);
            highLightEnabled = true;
        }

        // Unscaled time keeps the sequence running while Time.timeScale is 0.
        timer += Time.unscaledDeltaTime;
        if (currentActionItem.DoAction(timer)) {
            currentIndex++;
            // After the last item, the mode ends, the transparent mask that ResumeState enabled is
            // turned off, and UnlockingSystem is cleared.
            if (currentIndex >= actionList.Count) {
                currentActionItem = null;
                enableUnlockAction = false;
                TutorialGuideManager.Instance.EnableTransparenMask(false);
                TutorialGuideManager.Instance.UnlockingSystem = false;
            }
            else {
                currentActionItem = actionList[currentIndex];
            }
        }
    }

    private void LateUpdate() {
        // This runs only while the object sits under a parent other than the saved one. Each frame
        // it rebuilds the world position from the saved local position under the original parent,
        // so the element follows its original slot. When nothing has been saved, parentNode is
        // null and nothing happens.
        if (transform.parent == parentNode) {
            return;
        }

        var tuMgr = TutorialGuideManager.Instance;
        var tr = transform;
        if (parentNode) {
            tr.position = parentNode.TransformPoint(localPosition);
            Vector3 pos_in_screen = tuMgr.TransformPosition(tr.position, canvasCamera);
            tuMgr.SetPositionIgnoreHand(pos_in_screen, tr, false);
        }
    }

    private void EnableTarget(bool enable) {
        // EnableTarget(false) hides every trueTargets entry and shows every falseTargets entry.
        // EnableTarget(true) does the reverse.
        foreach (var target in trueTargets) {
            target.SetActive(enable);
        }

        foreach (var target in falseTargets) {
            target.SetActive(!enable);
        }
    }

    private void ResumeState() {
        // Called from the enableTarget action item. It also swaps the opaque mask requested in
        // Start for the transparent one.
        TutorialGuideManager.Instance.SaveConditonTutorialState(condition);
        if (highLightItem) {
            SetToTutorialPanel(false);
        }
        TutorialGuideManager.Instance.useOpaqueMask = false;
        TutorialGuideManager.Instance.EnableTransparenMask(true);
    }

    /// <summary>
    /// Walks up from the given transform to the first root canvas and returns that canvas's
    /// worldCamera. Returns null when no ancestor has a Canvas component.
    /// </summary>
    private Camera FindCanvasCamera(Transform current) {
        Canvas canvas = null;
        while (current != null) {
            canvas = current.GetComponent<Canvas>();
            if (canvas != null && canvas.isRootCanvas) {
                break;
            }
            current = current.parent;
        }

        if (!canvas) {
            return null;
        }
        return canvas.worldCamera;
    }

    private void SetToTutorialPanel(bool onPanel) {
        var tuMgr = TutorialGuideManager.Instance;
        var tr = transform;
        if (onPanel) {
            // The index is captured before the screen placement, so the false branch can restore
            // the original parent and sibling order.
            sliblingIndex = tr.GetSiblingIndex();
            layerIndex = gameObject.layer;
            parentNode = transform.parent;
            localPosition = tr.localPosition;
            localScale = tr.localScale;

            Vector3 pos_in_screen = tuMgr.TransformPosition(tr.position, canvasCamera);
            tuMgr.SetPositionIgnoreHand(pos_in_screen, tr, false);
        }
        else {
            tr.SetParent(parentNode);
            tr.SetSiblingIndex(sliblingIndex);
            // The true argument includes inactive children, so every descendant gets the saved
            // layer back.
            Transform[] allTrans = GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < allTrans.Length; i++) {
                allTrans[i].gameObject.layer = layerIndex;
            }

            tr.localPosition = localPosition;
            tr.localScale = localScale;
            // Rotation is reset to identity rather than restored, because it was not saved.
            tr.localRotation = Quaternion.identity;
        }
    }
}
