/*
 * Ties a UI element to a tutorial step. It binds two model paths to its CurrentValue and
 * ExtraValue properties, registers with TutorialGuideManager while active, and decides through a
 * comparison function whether its extra condition holds. When EnableTutorial turns on, the element
 * (or targetView) is passed to TutorialGuideManager.SetPositionData after its parent, sibling
 * index, layers and local transform are saved; turning it off puts all of these back. Init must
 * run once before OnEnable registers anything. It is driven from Update, or from a coroutine after
 * waitFrameCount frames when onlyApplyFirstChild is set, and in that mode only a pivot at sibling
 * index 0 registers.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Gravity;
using Gravity.DataBinding;
using Gravity.DontDance;
using UnityEngine;
using UnityEngine.UI;

public class TutorialItemBinder : MonoBehaviour, ITutorialItem
{
    /// <summary>
    /// Comparison used by IsSameExtraCondition against the last value received through ExtraValue.
    /// </summary>
    public enum ConditionCheck
    {
        Equal,
        GreaterEqual,
        LessEqual
    }
    public GuideStageType stage;
    public GuideStepType step;

    /// <summary>
    /// View绑定
    /// </summary>
    public string valuePath;

    /// <summary>
    /// Model绑定
    /// </summary>
    public string extraConditionPath;

    public Text contentText;

    public Camera canvasCamera;

    public Transform targetView;

    /// <summary>
    /// Shown while EnableTutorial is true; falseTargets are shown while it is false.
    /// </summary>
    public GameObject[] trueTargets;
    public GameObject[] falseTargets;

    public bool disableTutorialView;
    public bool useTransparentMask;

    public bool isConditionTutorial;
    public ConditionTutorialStage conditionStage;

    public bool onlyContent;

    public bool setAtFirstSlibiling;
    public Transform pivot;
    public ConditionCheck conditioncCheck;
    public bool enableHightLight;
    public bool onlyApplyFirstChild;

    public int waitFrameCount = 2; //组件延迟执行时间

    /// <summary>
    /// 当前进度
    /// </summary>
    private int currentValue;

    private bool enableTutorial;

    private string content;

    private Func<bool> conditionFunc;

    /// <summary>
    /// True when the bound extra value satisfies completeFunc against extraConditionValue; Init
    /// starts it true, and CurrentValue changes reach the manager only while it holds.
    /// </summary>
    private bool extraCondition;
    private int extraConditionValue;

    private KPICompleteFunction completeFunc;
    private int layerIndex;
    private int fxLayerIndex;
    private int sliblingIndex;
    /// <summary>
    /// Last value written through ExtraValue; RecalculateCondition and IsSameExtraCondition compare
    /// against it.
    /// </summary>
    private int runingTimeExtraValue;

    private IDataContext dataContext;

    private List<IBinding> bindingList;

    /// <summary>
    /// Snapshot of the original parent and local transform, shared by the highlight and
    /// tutorial-panel paths; the restore branches write these values back, so the matching enabling
    /// call must capture them first.
    /// </summary>
    private Transform parentNode;
    private Vector3 localPosition;
    private Vector3 localScale;
    /// <summary>
    /// Set once by Init; OnEnable does nothing before it.
    /// </summary>
    private bool init;
    /// <summary>
    /// Whether TutorialGuideManager accepted this node; it prevents double registration and decides
    /// whether OnDisable unregisters.
    /// </summary>
    private bool registerSuccess;
    private bool highLightEnabled;

    public GuideStageType Stage { get => stage; }
    public GuideStepType Step { get => step; }

    public Func<bool> ConditionFunc { get => conditionFunc; set => conditionFunc = value; }

    public int CurrentValue
    {
        get => currentValue;
        set
        {
            // Writing the same value is ignored, so the manager is not notified repeatedly.
            if (this.currentValue == value)
            {
                return;
            }
            this.currentValue = value;

            // Progress changes are reported only while the extra condition holds; otherwise the
            // new value is only stored.
            if (!extraCondition)
            {
                return;
            }

            TutorialGuideManager.Instance.CompleteTutorialStageState(this, false);
        }
    }

    public int ExtraValue
    {
        get => extraConditionValue;
        set
        {
            // With onlyApplyFirstChild, items whose pivot is not the first sibling ignore the
            // value entirely, including registration.
            if (onlyApplyFirstChild &&
                pivot.GetSiblingIndex() != 0)
            {
                return;
            }
            runingTimeExtraValue = value;
            extraCondition = false;
            // Captured before the registration attempt below, so a node that registers during this
            // call skips the refresh at the end; only nodes that were already registered trigger
            // one.
            var wasRegistered = registerSuccess;

            // Registers late if the object is active but was not accepted earlier; with
            // setAtFirstSlibiling the pivot moves to index 0 and its parent's local position is
            // reset.
            if (gameObject.activeInHierarchy && !registerSuccess)
            {
                this.registerSuccess
                    = TutorialGuideManager.Instance.RegisterTutorialChildNode(this);
                if (setAtFirstSlibiling && registerSuccess)
                {
                    pivot.parent.localPosition = Vector3.zero;
                    pivot.SetAsFirstSibling();
                }
            }

            // Same comparisons as RecalculateCondition but on the incoming value; e.g. with Less
            // and extraConditionValue 5, a value of 3 sets extraCondition and 5 leaves it false.
            // An unlisted function also leaves it false.
            switch (completeFunc)
            {
                case KPICompleteFunction.Never:
                    extraCondition = false;
                    break;
                case KPICompleteFunction.Less:
                    if (value < extraConditionValue)
                    {
                        extraCondition = true;
                    }
                    break;
                case KPICompleteFunction.LessEqual:
                    if (value <= extraConditionValue)
                    {
                        extraCondition = true;
                    }
                    break;
                case KPICompleteFunction.Greater:
                    if (value > extraConditionValue)
                    {
                        extraCondition = true;
                    }
                    break;
                case KPICompleteFunction.GreaterEqual:
                    if (value >= extraConditionValue)
                    {
                        extraCondition = true;
                    }
                    break;
                case KPICompleteFunction.Equal:
                    if (value == extraConditionValue)
                    {
                        extraCondition = true;
                    }
                    break;
                case KPICompleteFunction.NotEqual:
                    if (value != extraConditionValue)
                    {
                        extraCondition = true;
                    }
                    break;
                case KPICompleteFunction.Always:
                    extraCondition = true;
                    break;
                default:
                    break;
            }
            if (wasRegistered)
            {
                if (isConditionTutorial)
                {
                    TutorialGuideManager.Instance.RefreshConditionTutorialState(this);
                }
                else
                {
                    TutorialGuideManager.Instance.RefreshTutorialStageState(this);
                }
            }
        }
    }

    public bool EnableTutorial
    {
        get => enableTutorial;
        set
        {
            // Only a real change toggles the targets and moves the view, so each save in
            // SetToTutorialPanel is paired with one restore.
            if (enableTutorial == value)
            {
                return;
            }
            enableTutorial = value;
            foreach (var item in trueTargets)
            {
                item.SetActive(enableTutorial);
            }
            foreach (var item in falseTargets)
            {
                item.SetActive(!enableTutorial);
            }
            SetToTutorialPanel(enableTutorial);
        }
    }

    public string Content
    {
        get => content;
        set
        {
            if (content == value)
            {
                return;
            }
            this.content = value;
            // Null or empty content is stored but leaves the displayed text unchanged.
            if (contentText && !string.IsNullOrEmpty(this.content))
            {
                this.contentText.text = this.content;
            }
        }
    }

    public int ExtraConditionValue { get => extraConditionValue; set => extraConditionValue = value; }
    /// <summary>
    /// Recomputes only while the condition is false; if it already holds, the new function takes
    /// effect on the next ExtraValue write.
    /// </summary>
    public KPICompleteFunction CompleteFunction { set {
            this.completeFunc = value;
            if (!extraCondition)
            {
                RecalculateCondition();
            }
        }
    }

    public bool IsConditionTutorial => isConditionTutorial;

    public ConditionTutorialStage ConditionStage => conditionStage;

    /// <summary>
    /// 开关三消指引时，高亮显示相关游戏UI，不创建手指和绿罩
    /// </summary>
    public bool EnableHightLight
    {
        get => enableHightLight;
        set
        {
            // Acts only when the inspector flag enableHightLight is set; the flag itself is not
            // changed here, and value is passed on to SetHighLight.
            if (enableHightLight)
            {
                SetHighLight(value);
            }
        }
    }

    public bool IsSameExtraCondition(int value)
    {
        // Example: with runingTimeExtraValue 4, GreaterEqual accepts 3 and 4 but not 5, LessEqual
        // accepts 4 and 5, and Equal accepts only 4.
        switch (conditioncCheck)
        {
            case ConditionCheck.Equal:
                return value == runingTimeExtraValue;
            case ConditionCheck.GreaterEqual:
                return value <= runingTimeExtraValue;
            case ConditionCheck.LessEqual:
                return value >= runingTimeExtraValue;
            default:
                return false;
        }
    }

    public bool DisableView {
        get => onlyContent;
    }

    private void Start()
    {
        // Resolved from the hierarchy before Init adds bindings; if none is found, Init logs an
        // error and the bindings are not attached.
        dataContext = BindingUtility.FindDataContext(transform);
        if (onlyApplyFirstChild)
        {
            // In this mode Init runs only from the coroutine, after waitFrameCount frames; Update
            // returns early.
            StartCoroutine(AsynInit());
        }
    }

    private void OnDestroy()
    {
        if (dataContext != null)
        {
            dataContext.RemoveBinding(this.bindingList);
        }
    }

    private void Update()
    {
        if (onlyApplyFirstChild)
        {
            return;
        }
        // Init returns at once after its first run, so this costs one flag check per frame.
        Init();
    }

    private void OnEnable()
    {
        // Before Init has run, registration is left to Init itself.
        if (!this.init)
        {
            return;
        }

        if (registerSuccess)
        {
            return;
        }

        if (onlyApplyFirstChild &&
            pivot.GetSiblingIndex() != 0)
        {
            return;
        }

        if (TutorialGuideManager.Instance)
        {
            this.registerSuccess
            = TutorialGuideManager.Instance.RegisterTutorialChildNode(this);
            if (setAtFirstSlibiling && registerSuccess)
            {
                pivot.parent.localPosition = Vector3.zero;
                pivot.SetAsFirstSibling();
            }
        }
     
        if (registerSuccess)
        {
            RecalculateCondition();
        }
    }

    private void LateUpdate()
    {
        var TG = TutorialGuideManager.Instance;
        var trans = this.transform;
        // While highlighted and moved away from its saved parent, the object is placed each frame
        // where its saved local position lies under that parent and is sent to the manager again,
        // so it follows the original anchor.
        if (highLightEnabled && 
            trans.parent != this.parentNode
                &&  parentNode)
        {
            trans.position = parentNode.TransformPoint(localPosition);
            var position
                = TG.TransformPosition(trans.position, canvasCamera);
            TG.SetPositionIgnoreHand(position, trans, true);
        }

        if (!EnableTutorial)
        {
            return;
        }

        // Same tracking for the tutorial panel, applied to targetView when it is set.
        trans = targetView ? targetView : this.transform;
        if (parentNode && trans.parent != this.parentNode)
        {
            trans.position = parentNode.TransformPoint(localPosition);
            var position
                = TG.TransformPosition(trans.position, canvasCamera);
            TG.SetPositionData(position, trans);
        }
    }

    private void OnDisable()
    {
        // Only nodes that registered unregister, and the flag is cleared so OnEnable can register
        // again.
        if (!registerSuccess)
        {
            return;
        }
        if (TutorialGuideManager.Instance)
        {
            TutorialGuideManager.Instance.UnRegisterTutorialChildNode(this);
        }
        registerSuccess = false;
    }
    System.Collections.IEnumerator AsynInit()
    {
        int count = waitFrameCount;
        while (count > 0)
        {
            --count;
            yield return null;
        }
        Init();
    }

    private void Init()
    {
        if (init)
        {
            return;
        }

        init = true;
        if (canvasCamera == null)
        {
            canvasCamera = FindCanvasCamera(transform);
        }
        // Treated as satisfied until RecalculateCondition or an ExtraValue write decides
        // otherwise.
        extraCondition = true;
        bindingList = new List<IBinding>();
        if (!string.IsNullOrEmpty(extraConditionPath))
        {
            // Bindings address the ExtraValue and CurrentValue properties by name string, so
            // renaming either property requires updating these strings.
            bindingList.Add(new Binding(extraConditionPath, this, "ExtraValue"));
        }
        if (!string.IsNullOrEmpty(valuePath))
        {
            bindingList.Add(new Binding(valuePath, this, "CurrentValue"));
        }
        if (dataContext == null)
        {
            Debug.LogError("Failed to find DataContext", gameObject);
        }
        else
        {
            dataContext.AddBinding(bindingList);
        }

        if (!registerSuccess)
        {
            if (onlyApplyFirstChild &&
                pivot.GetSiblingIndex() != 0)
            {
                return;
            }

            this.registerSuccess
                = TutorialGuideManager.Instance.RegisterTutorialChildNode(this);
            if (setAtFirstSlibiling && registerSuccess)
            {
                pivot.parent.localPosition = Vector3.zero;
                pivot.SetAsFirstSibling();
            }
            // Runs even if registration failed, so extraCondition reflects the current values
            // either way.
            RecalculateCondition();
        }
    }

    private void RecalculateCondition()
    {
        // With no extra condition path, the condition is treated as met.
        if (string.IsNullOrEmpty(extraConditionPath))
        {
            this.extraCondition = true;
            return;
        }
        extraCondition = false;
        switch (completeFunc)
        {
            case KPICompleteFunction.Never:
                extraCondition = false;
                break;
            case KPICompleteFunction.Less:
                if (runingTimeExtraValue < extraConditionValue)
                {
                    extraCondition = true;
                }
                break;
            case KPICompleteFunction.LessEqual:
                if (runingTimeExtraValue <= extraConditionValue)
                {
                    extraCondition = true;
                }
                break;
            case KPICompleteFunction.Greater:
                if (runingTimeExtraValue > extraConditionValue)
                {
                    extraCondition = true;
                }
                break;
            case KPICompleteFunction.GreaterEqual:
                if (runingTimeExtraValue >= extraConditionValue)
                {
                    extraCondition = true;
                }
                break;
            case KPICompleteFunction.Equal:
                if (runingTimeExtraValue == extraConditionValue)
                {
                    extraCondition = true;
                }
                break;
            case KPICompleteFunction.NotEqual:
                if (runingTimeExtraValue != extraConditionValue)
                {
                    extraCondition = true;
                }
                break;
            case KPICompleteFunction.Always:
                extraCondition = true;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Walks upward and stops at the first root canvas, returning its worldCamera; if no root
    /// canvas is met, canvas ends as the topmost transform's Canvas component, or null when that
    /// transform has none.
    /// </summary>
    private Camera FindCanvasCamera(Transform current)
    {
        Canvas canvas = null;
        while (current != null)
        {
            canvas = current.GetComponent<Canvas>();
            if (canvas != null)
            {
                if (canvas.isRootCanvas)
                {
                    break;
                }
            }
            current = current.parent;
        }
        if (!canvas)
        {
            return null;
        }
        return canvas.worldCamera;
    }

    private void SetHighLight(bool highLight)
    {
        var TG = TutorialGuideManager.Instance;
        var trans = this.transform;
        // Set before branching so LateUpdate starts or stops following the original parent in the
        // same frame.
        this.highLightEnabled = highLight;
        if (highLight)
        {
            // Snapshot taken before the manager moves the object, so the false branch can restore
            // it.
            sliblingIndex = trans.GetSiblingIndex();
            layerIndex = trans.gameObject.layer;
            parentNode = trans.parent;
            localPosition = trans.localPosition;
            localScale = trans.localScale;

            var trnasformPos = TG.TransformPosition(trans.position, canvasCamera);
            TG.SetPositionIgnoreHand(trnasformPos, trans, true);
        }
        else
        {
            trans.SetParent(parentNode);
            trans.SetSiblingIndex(sliblingIndex);
            // Restores the saved layer on every descendant, inactive ones included.
            foreach (var item in trans.GetComponentsInChildren<Transform>(true))
            {
                item.gameObject.layer = layerIndex;
            }
            trans.localPosition = localPosition;
            trans.localScale = localScale;
            // Rotation is reset to identity rather than restored, because no rotation is saved.
            trans.localRotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// 设置到指定教学值面板上，或者恢复原来状态
    /// </summary>
    private void SetToTutorialPanel(bool onPanel)
    {
        // Skipped entirely when the view is disabled or the highlight flag is set; highlight items
        // go through SetHighLight instead.
        if (disableTutorialView || this.EnableHightLight)
        {
            return;
        }
        TutorialGuideManager TG = TutorialGuideManager.Instance;
        var trans = targetView ?
            targetView : transform;

        if (onPanel)
        {
            sliblingIndex = trans.GetSiblingIndex();
            layerIndex = trans.gameObject.layer;
            parentNode = trans.parent;
            localPosition = trans.localPosition;
            localScale = trans.localScale;

            // Particle children keep a separate layer, saved from the first ParticleSystem found,
            // inactive ones included.
            var fx = trans.GetComponentInChildren<ParticleSystem>(true);
            if (fx)
            {
                fxLayerIndex = fx.gameObject.layer;
            }

            var trnasformPos = TG.TransformPosition(trans.position, canvasCamera);
            TG.SetPositionData(trnasformPos, trans);
        }
        else
        {
            // Restoring mirrors the snapshot above; objects with a ParticleSystem get the saved
            // particle layer, and all others get the saved UI layer.
            TG.DisableHand();
            trans.SetParent(parentNode);
            trans.SetSiblingIndex(sliblingIndex);
            foreach (var item in trans.GetComponentsInChildren<Transform>(true))
            {
                var particleSystem = item.GetComponent<ParticleSystem>();
                if (particleSystem)
                {
                    particleSystem.gameObject.layer = fxLayerIndex;
                }
                else
                {
                    item.gameObject.layer = layerIndex;
                }
            }

            trans.localPosition = localPosition;
            trans.localScale = localScale;
            trans.localRotation = Quaternion.identity;
        }

        if (useTransparentMask)
        {
            TG.EnableTransparenMask(onPanel);
        }

        // The layout group is disabled while on the panel, so it does not rearrange the saved
        // sibling order, and it is re-enabled on restore; without a pivot it is looked up on the
        // saved parent.
        var layoutGroup = pivot ?                      
            pivot.GetComponent<HorizontalOrVerticalLayoutGroup>()
                : parentNode.transform.GetComponent<HorizontalOrVerticalLayoutGroup>();

        if (layoutGroup)
        {
            layoutGroup.enabled = !onPanel;
        }
    }


}
