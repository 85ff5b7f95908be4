/*
 * Drives an in-game tutorial from serialized step lists, which come in two kinds. Linear stages
 * take their progress from a single stage number kept by the server. Condition stages take theirs
 * from a server bitmask of completed stages. Scene objects that implement ITutorialItem register
 * against a step by stage, step type and extra value, and the manager then completes that step at
 * once if the item's current value already meets the target, or else shows the item's tutorial or
 * the content panel. Finishing a linear stage asks the server for the next stage number, and the
 * reply rebuilds every stage state. Init must follow Awake, because it builds the lookup
 * dictionaries the reply handlers read and then requests both states.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Gravity.DontDance;

public class TutorialGuideManager : MonoBehaviour {

    /// <summary>
    /// One step of a linear stage as set in the inspector; tutorialItem is the scene object bound
    /// to it at registration, and State is set from the server stage number.
    /// </summary>
    [Serializable]
    public class TutorialGuideStepItem
    {
        public GuideStepType stepType;

        public string content;

        /// <summary>
        /// The step counts as already satisfied once the bound item's CurrentValue is at least this
        /// value, e.g. a target of 3 is met by a value of 3 or 5 but not by 2.
        /// </summary>
        public int targetValue;

        /// <summary>
        /// Compared through the item's IsSameExtraCondition, so several steps can share a step type
        /// and differ only by this value; it is also copied into the item's ExtraConditionValue on
        /// registration.
        /// </summary>
        public int extraValue;

        public KPICompleteFunction completeFunction;

        /// <summary>
        /// Number of following steps marked completed together with this one when it is found
        /// already satisfied; 0 completes only this step.
        /// </summary>
        public int autoSkipCount;

        /// <summary>
        /// Takes the no-content path even when the item has content text.
        /// </summary>
        public bool disableContent;

        /// <summary>
        /// A Low step left uncompleted does not hold the stage back in State, only in RealState.
        /// </summary>
        public StepImportance stepImportance;

        public ITutorialItem tutorialItem;
        
        internal bool extraCondition = false;

        internal MissionState State;

        /// <summary>
        /// Starts the step for its bound item. Without content text, or with disableContent set,
        /// the item's own tutorial is switched on directly. If that item also has DisableView, the
        /// manager completes it at once, unforced and so only if its target is met, and switches it
        /// off again. Otherwise the content panel opens for it. This reads the static instance
        /// field, so Awake must have run.
        /// </summary>
        public void ApplyStepCommand()
        {
            if (tutorialItem == null)
                return;
            if(string.IsNullOrEmpty(tutorialItem.Content) || disableContent)
            {
                tutorialItem.EnableTutorial = true;
                if(tutorialItem.DisableView)
                {
                    TutorialGuideManager.instance.CompleteTutorialStageState(tutorialItem);
                    tutorialItem.EnableTutorial = false;
                }
                return;
            }
            instance.EnableContentPanel(tutorialItem);
        }

        /// <summary>
        /// True only when an item is bound and its CurrentValue has reached targetValue; an unbound
        /// step is never satisfied.
        /// </summary>
        public bool CheckConditionSatisfied()
        {
            if (tutorialItem == null)
                return false;
            if (tutorialItem.CurrentValue < targetValue)
                return false;
            return true;
        }
    }

    /// <summary>
    /// A step of a condition stage. ralateConditionStage is the flag bit this step is read from and
    /// written to, autoMoveNext starts the following step as soon as this one is left, and
    /// savePoint writes the bit when the step completes.
    /// </summary>
    [Serializable]
    public class ConditionTutorialStepItem
    {
        public GuideStepType stepType;

        public ConditionTutorialStage ralateConditionStage;

        public string content;

        public int targetValue;

        public int extraValue;

        public KPICompleteFunction completeFunction;

        public int autoSkipCount;

        public bool autoMoveNext;

        public bool savePoint;

        public bool disableContent;

        public StepImportance stepImportance;

        public ITutorialItem tutorialItem;

        internal MissionState State;

        public void ApplyStepCommand()
        {
            if (tutorialItem == null)
                return;
            if (string.IsNullOrEmpty(tutorialItem.Content) || disableContent)
            {
                tutorialItem.EnableTutorial = true;
                if (tutorialItem.DisableView)
                {
                    TutorialGuideManager.instance.CompleteTutorialStageState(tutorialItem);
                    tutorialItem.EnableTutorial = false;
                }
                return;
            }
            instance.EnableContentPanel(tutorialItem);
        }

        public bool CheckConditionSatisfied()
        {
            if (tutorialItem == null)
                return false;
            if (tutorialItem.CurrentValue < targetValue)
                return false;
            return true;
        }
    }

    /// <summary>
    /// Ordered steps of one condition stage plus a cursor; currentStepInfo is null once no
    /// uncompleted step remains after the cursor.
    /// </summary>
    [Serializable]
    public class ConditionTutorialStageState
    {
        public ConditionTutorialStage stage;
        
        public List<ConditionTutorialStepItem> stepList;

        internal ConditionTutorialStepItem currentStepInfo;

        internal int currentIndex;

        public ConditionTutorialStageState()
        {
            this.stepList = new List<ConditionTutorialStepItem>();
        }

        public ConditionTutorialStageState(ConditionTutorialStage stageType)
        {
            this.stepList = new List<ConditionTutorialStepItem>();
            stage = stageType;
        }

        /// <summary>
        /// Points the cursor at the first step without changing any step state; an empty list
        /// leaves the cursor as it was.
        /// </summary>
        public void InitStageData()
        {
            if (this.stepList.Count == 0)
                return;
            currentIndex = 0;
            currentStepInfo = this.stepList[currentIndex];
        }

        /// <summary>
        /// Advances past every step whose State is not Uncompleted, e.g. with states [C, C, U, C]
        /// and the cursor at 0 it stops at index 2; running past the end sets the cursor to null.
        /// Whether to auto start is read from the step being left, not from the one reached.
        /// </summary>
        public void MoveNextStep()
        {
            var autoMove = currentStepInfo != null ? currentStepInfo.autoMoveNext : false;
            do
            {
                currentIndex += 1;
                if (currentIndex >= stepList.Count)
                {
                    currentStepInfo = null;
                    break;
                }
                currentStepInfo = stepList[currentIndex];
            }while(currentStepInfo.State != MissionState.Uncompleted);
            // handle auto move next
            if (currentStepInfo != null && autoMove)
            {
                var tutorialItem = currentStepInfo.tutorialItem;
                if (tutorialItem == null)
                    return;

                // The reached step is started only if its bound item matches its extraValue; an
                // unbound step waits until an item registers.
                if (!tutorialItem.IsSameExtraCondition(currentStepInfo.extraValue))
                    return;

                if (string.IsNullOrEmpty(tutorialItem.Content) || currentStepInfo.disableContent)
                {
                    tutorialItem.EnableTutorial = true;
                    if (tutorialItem.DisableView)
                    {
                        TutorialGuideManager.instance.CompleteTutorialStageState(tutorialItem);
                        tutorialItem.EnableTutorial = false;
                    }
                    return;
                }
                TutorialGuideManager.instance.EnableContentPanel(tutorialItem);
            }
        }

        /// <summary>
        /// Decided by the first uncompleted step in list order: a Low step makes the stage count as
        /// completed, any other importance as uncompleted. For [Completed, Uncompleted Low,
        /// Uncompleted other] this yields Completed while RealState yields Uncompleted.
        /// </summary>
        public MissionState State
        {
            get
            {
                foreach (var item in stepList)
                {
                    if (item.State == MissionState.Uncompleted && item.stepImportance == StepImportance.Low)
                        return MissionState.Completed;

                    if (item.State == MissionState.Uncompleted)
                        return MissionState.Uncompleted;
                }
                return MissionState.Completed;
            }
        }

        /// <summary>
        /// Completed only when every step is completed; an empty list counts as completed.
        /// </summary>
        public MissionState RealState
        {
            get
            {
                foreach (var item in stepList)
                {
                    if (item.State == MissionState.Uncompleted)
                        return MissionState.Uncompleted;
                }
                return MissionState.Completed;
            }
            
        }
    }

    /// <summary>
    /// Ordered steps of one linear stage plus a cursor; unlike a condition stage, all of its step
    /// states are set together from the server stage number.
    /// </summary>
    [Serializable]
    public class TutorialStageState
    {
        public GuideStageType stage;
        public List<TutorialGuideStepItem> stepList;

        internal TutorialGuideStepItem currentStepInfo;
        internal int currentIndex;

        public TutorialStageState()
        {
            this.stepList = new List<TutorialGuideStepItem>();
        }

        public TutorialStageState(GuideStageType stageType)
        {
            this.stepList = new List<TutorialGuideStepItem>();
            stage = stageType;
        }

        /// <summary>
        /// Resets the cursor to the first step and sets every step to completeState; an empty list
        /// is left untouched.
        /// </summary>
        public void InitStageData(MissionState completeState)
        {
            if (this.stepList.Count == 0)
                return;
            currentIndex = 0;
            currentStepInfo = this.stepList[currentIndex];
            foreach (var item in this.stepList)
            {
                item.State = completeState;
            }
        }

        /// <summary>
        /// Moves to the next step, skipping steps their bound item already satisfies. A satisfied
        /// step marks itself and its autoSkipCount following steps completed and jumps past them:
        /// at index 2 with autoSkipCount 1, steps 2 and 3 become completed and the next look is at
        /// 4. Past the end the cursor is null and nothing is started; otherwise the step reached is
        /// started.
        /// </summary>
        public void MoveNextStep()
        {
            while (true)
            {
                currentIndex += 1;
                if (currentIndex >= stepList.Count)
                {
                    currentStepInfo = null;
                    return;
                }
                else
                {
                    currentStepInfo = stepList[currentIndex];
                    if (currentStepInfo.CheckConditionSatisfied())
                    {
                        //already satisfied
                        for (int j = currentIndex; j <= currentIndex + currentStepInfo.autoSkipCount; j++)
                        {
                            stepList[j].State = MissionState.Completed;
                        }
                        currentIndex += currentStepInfo.autoSkipCount;
                    }
                    else
                        break;
                }
            }
            currentStepInfo.ApplyStepCommand();
        }

        public MissionState State
        {
            get
            {
                foreach (var item in stepList)
                {
                    if (item.State == MissionState.Uncompleted && item.stepImportance == StepImportance.Low)
                        return MissionState.Completed;

                    if (item.State == MissionState.Uncompleted)
                        return MissionState.Uncompleted;
                }
                return MissionState.Completed;
            }
        }

        public MissionState RealState
        {
            get
            {
                foreach (var item in stepList)
                {
                    if (item.State == MissionState.Uncompleted)
                        return MissionState.Uncompleted;
                }
                return MissionState.Completed;
            }

        }
    }

    /// <summary>
    /// Unlock entry per system; unlocked follows systemType's bit in the server flag, and
    /// targetLevel is what GetUnlockCondition returns.
    /// </summary>
    [Serializable]
    public class UnlockSystemConfig
    {
        public ConditionTutorialStage systemType;
        public ConditionTutorialStage relateCondition;
        public int targetLevel;

        
        internal bool unlocked;
        
        internal bool extraCondition = false;
    }

    /// <summary>
    /// Replacement step list for a linear stage, applied only on the first state load and only for
    /// the current stage.
    /// </summary>
    [Serializable]
    public class TutorialStepOverrider
    {
        public GuideStageType stageType;
        public List<TutorialGuideStepItem> stepList;
    }

    /// <summary>
    /// Replacement step list for a condition stage, applied by ReplaceWithOverrideConfig.
    /// </summary>
    [Serializable]
    public class ConditionTutorialOverrider
    {
        public ConditionTutorialStage conditionStage;
        public List<ConditionTutorialStepItem> stepList;
    }

    /// <summary>
    /// Indexed by stage in SetupTutorialStageState, so each stage may appear only once, or
    /// Dictionary.Add throws.
    /// </summary>
    public List<TutorialStageState> tutorialConfigData;

    public List<UnlockSystemConfig> unlockSystemData;

    /// <summary>
    /// Indexed by stage the same way; duplicate stages throw on setup.
    /// </summary>
    public List<ConditionTutorialStageState> conditionTutorialConfig;

    public List<TutorialStepOverrider> overriderConfig;

    public List<ConditionTutorialOverrider> conditionOverriderConfig;

    public Transform renderRoot;
    public Transform hand;
    public Camera renderCamera;
    public Image mask;
    public GameObject contentPanel;
    public Text contentText;
    /// <summary>
    /// Depth given to positions converted by TransformPosition.
    /// </summary>
    public float distance;

    /// <summary>
    /// Seconds between starting the panel's close animation and hiding the panel.
    /// </summary>
    public float delayExitContentTime = 0.5f;

    public bool enableDebug = false;

    /// <summary>
    /// When set, Awake empties all three configs, and condition stages report as complete and
    /// unlocked.
    /// </summary>
    public bool disableForceTutorial;

    /// <summary>
    /// Registrations held back while UnlockingSystem is true; they run and the queue is cleared
    /// when it turns false.
    /// </summary>
    internal Queue<Action> pendingRegisterActions;
    /// <summary>
    /// Registrations held back while LevelOverlapPanelEnabled is true; they run and the queue is
    /// cleared when it turns false.
    /// </summary>
    internal Queue<Action> pendingConflictActions;

    /// <summary>
    /// When true, UnlockingSystem keeps the mask in its original color instead of making it
    /// transparent.
    /// </summary>
    internal bool useOpaqueMask = false;

    private bool unlockingSystem = false;

    private Color originalMaskColor;

    /// <summary>
    /// Linear stage number from the server; stages ordered before it count as fully completed.
    /// </summary>
    private GuideStageType currentStage;

    private Dictionary<GuideStageType, TutorialStageState> stageDictionary;
    private Dictionary<ConditionTutorialStage, ConditionTutorialStageState> conditionStageDictionary;

    /// <summary>
    /// Bitmask of completed condition stages, each ConditionTutorialStage value used as one bit;
    /// set from the server's get reply and from successful set replies.
    /// </summary>
    private uint conditionTutorialFlag;

    public static readonly string TutorialLoacalize = "Tutorial.";

    public static readonly int CustomTutorialSlotID = 1;

    /// <summary>
    /// The item whose content the panel shows; ExitContentPanel hands control back to it.
    /// </summary>
    ITutorialItem currentProcessingItem;

    /// <summary>
    /// The pending ExitContentPanel coroutine, kept so a newer exit can cancel it.
    /// </summary>
    private Coroutine exitContentRoutine;

    private bool levelOverlapPanelEnabled = false;
    /// <summary>
    /// Setting it to false runs every deferred conflict registration once, in queue order, then
    /// clears the queue; setting the value it already has does nothing.
    /// </summary>
    public bool LevelOverlapPanelEnabled
    {
        get { return levelOverlapPanelEnabled; }
        set {
            if (levelOverlapPanelEnabled == value)
                return;
            levelOverlapPanelEnabled = value;
            if(!levelOverlapPanelEnabled)
            {
                foreach (var item in pendingConflictActions)
                {
                    item();
                }
                pendingConflictActions.Clear();
            }
        }
    }

    public GuideStageType CurrentStage
    {
        get { return currentStage; }
    }

    /// <summary>
    /// Setting it to false first replays deferred registrations. The mask's active state then
    /// follows the value, shown while unlocking and hidden otherwise. While unlocking the mask is
    /// transparent unless useOpaqueMask is set, and leaving unlocking restores the original color
    /// either way.
    /// </summary>
    public bool UnlockingSystem
    {
        get { return unlockingSystem; }
        set
        {
            if (unlockingSystem == value)
                return;
            unlockingSystem = value;

            if (!unlockingSystem)
            {
                foreach (var item in pendingRegisterActions)
                {
                    item();
                }
                pendingRegisterActions.Clear();
            }
            
            mask.gameObject.SetActive(unlockingSystem);
            if (!useOpaqueMask)
            {
                EnableTransparenMask(unlockingSystem);
            }
            else
            {
                mask.color = originalMaskColor;
            }
        }
    }
    static TutorialGuideManager instance;
    /// <summary>
    /// Falls back to FindObjectOfType when the field is empty, e.g. after OnDisable cleared it;
    /// Unity's overloaded bool check also treats a destroyed object as empty.
    /// </summary>
    public static TutorialGuideManager Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType<TutorialGuideManager>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Captures the mask's authored color before anything changes it, creates the queues the two
    /// setters replay, and keeps the manager alive across scene loads. Reply events are subscribed
    /// here, but the dictionaries their handlers read are built only in Init.
    /// </summary>
    void Awake()
    {
        originalMaskColor = mask.color;
        pendingRegisterActions = new Queue<Action>();
        pendingConflictActions = new Queue<Action>();
        DontDestroyOnLoad(gameObject);
        if(disableForceTutorial)
        {
            tutorialConfigData = new List<TutorialStageState>();
            conditionTutorialConfig = new List<ConditionTutorialStageState>();
            unlockSystemData = new List<UnlockSystemConfig>();
        }
        instance = this;
        RegisterClientService();
    }

    /// <summary>
    /// Clearing the field makes Instance search the scene again.
    /// </summary>
    void OnDisable()
    {
        instance = null;
    }

    void OnDestroy()
    {
        UnregisterClientService();
    }

    /// <summary>
    /// Indexes both config lists by stage. This must run before any registration or server reply,
    /// because both look their stage up here.
    /// </summary>
    void SetupTutorialStageState()
    {
        stageDictionary = new Dictionary<GuideStageType, TutorialStageState>();
        foreach (var item in tutorialConfigData)
        {
            stageDictionary.Add(item.stage, item);
        }

        conditionStageDictionary = new Dictionary<ConditionTutorialStage, ConditionTutorialStageState>();
        foreach (var item in conditionTutorialConfig)
        {
            conditionStageDictionary.Add(item.stage, item);
        }
    }

    void RegisterClientService()
    {
        var service = ClientService.Instance;
        if (service != null)
        {
            service.ReplySetTutorialStateEvent += Client_ReplySetTutorialStateEvent;
            service.ReplyGetTutorialStateEvent += Client_ReplyGetTutorialStateEvent;
            service.ReplySetTutorialFlagEvent += Client_ReplySetTutorialFlagEvent;
            service.ReplyGetTutorialFlagEvent += Client_ReplyGetTutorialFlagEvent;
        }
    }

    /// <summary>
    /// Loads the condition flag. A step whose ralateConditionStage bit is set becomes completed and
    /// the rest become uncompleted, e.g. with flag 0b0110 a step tied to 0b0010 is completed and
    /// one tied to 0b1000 is not. Each stage's cursor then starts at its first step and, if that
    /// step is completed, moves on to the first uncompleted one.
    /// </summary>
    void Client_ReplyGetTutorialFlagEvent(uint flag)
    {
        conditionTutorialFlag = flag;
        foreach (var item in conditionStageDictionary)
        {
            foreach (var step in item.Value.stepList)
            {
                if (((int)step.ralateConditionStage & conditionTutorialFlag) != 0)
                {
                    step.State = MissionState.Completed;
                }
                else
                {
                    step.State = MissionState.Uncompleted;
                }
            }
            item.Value.InitStageData();
            if (item.Value.currentStepInfo != null 
                && item.Value.currentStepInfo.State == MissionState.Completed)
            {
                item.Value.MoveNextStep();
            }
        }

        //refresh unlock system data
        foreach (var item in unlockSystemData)
        {
            // Unlock state uses the same bit test against systemType.
            if (((int)item.systemType & conditionTutorialFlag) != 0)
            {
                item.unlocked = true;
            }
            else
            {
                item.unlocked = false;
            }
        }
    }

    /// <summary>
    /// Only a successful reply updates the local flag, so a failed save leaves the bit unset here.
    /// </summary>
    void Client_ReplySetTutorialFlagEvent(MissionResult result, uint flag)
    {
        if (result == MissionResult.Success)
        {
            conditionTutorialFlag = flag;
        }
    }

    /// <summary>
    /// First load: sets the stage and refreshes with isInit, so the override list for this stage is
    /// applied.
    /// </summary>
    void Client_ReplyGetTutorialStateEvent(int state)
    {
        currentStage = (GuideStageType)state;
        RefreshTutorialData(true);
        if (enableDebug)
        {
            Debug.Log("Current stage is " + currentStage);
        }
    }

    /// <summary>
    /// The new stage from the server is ignored while the local current stage still reports
    /// uncompleted; otherwise the stage changes and all stage states are rebuilt without overrides.
    /// </summary>
    void Client_ReplySetTutorialStateEvent(MissionResult result, int state)
    {
        if (result == MissionResult.Success)
        {
            if (enableDebug)
            {
                Debug.LogFormat("Current stage change from {0} to {1}", currentStage, ((GuideStageType)state));
            }
            TutorialStageState stageState = null;
            if (stageDictionary.TryGetValue(currentStage, out stageState))
            {
                //current stage is not complete yet
                if (stageState.State == MissionState.Uncompleted)
                {
                    return;
                }
            }

            currentStage = (GuideStageType)state;
            RefreshTutorialData();
        }
    }

    void UnregisterClientService()
    {
        var service = ClientService.Instance;
        if (service != null)
        {
            service.ReplySetTutorialStateEvent -= Client_ReplySetTutorialStateEvent;
            service.ReplyGetTutorialStateEvent -= Client_ReplyGetTutorialStateEvent;
            service.ReplySetTutorialFlagEvent -= Client_ReplySetTutorialFlagEvent;
            service.ReplyGetTutorialFlagEvent -= Client_ReplyGetTutorialFlagEvent;
        }
    }

    /// <summary>
    /// Marks every stage before currentStage fully completed and the rest uncompleted, resetting
    /// each cursor to its first step. On init, a matching overrider replaces the current stage's
    /// step list with the overrider's own list object, so the two share the same steps from then
    /// on. Finally the current stage's first step is started.
    /// </summary>
    void RefreshTutorialData(bool isInit = false)
    {
        foreach (var item in tutorialConfigData)
        {
            if (item.stage < currentStage)
            {
                item.InitStageData(MissionState.Completed);
            }
            else
            {
                item.InitStageData(MissionState.Uncompleted);
            }

            if (item.stage == currentStage && isInit)
            {
                //handle override data
                foreach (var overrideItem in overriderConfig)
                {
                    if (overrideItem.stageType == currentStage)
                    {
                        item.stepList = overrideItem.stepList;
                        // Re-initialised so the cursor and states refer to the new list.
                        item.InitStageData(MissionState.Uncompleted);
                    }
                }
            }
        }

        TutorialStageState currentStageState = null;
        if (!stageDictionary.TryGetValue(currentStage, out currentStageState))
            return;
        currentStageState.currentStepInfo?.ApplyStepCommand();
        return;
    }

    /// <summary>
    /// Completes a condition stage's current step when the item has the same step type. Unless
    /// forced, the bound step's item value must reach the target. A save point writes the stage
    /// bit, and the cursor then advances, possibly auto starting the next step.
    /// </summary>
    void CompleteConditionTutorial(ITutorialItem childNode, bool force)
    {
        ConditionTutorialStageState stageInfo = null;
        if (!conditionStageDictionary.TryGetValue(childNode.ConditionStage, out stageInfo))
            return;
        if (stageInfo.currentStepInfo == null || stageInfo.currentStepInfo.stepType != childNode.Step)
            return;
        if (!force && !stageInfo.currentStepInfo.CheckConditionSatisfied())
        {
            if (enableDebug)
            {
                Debug.LogFormat("{0}/{1} completed , but other condition not satisfied ", childNode.Stage, childNode.Step);
            }
            return;
        }
        
        if (enableDebug)
        {
            Debug.LogFormat("{0}/{1} completed ", childNode.Stage, childNode.Step);
        }
        childNode.EnableTutorial = false;
        stageInfo.currentStepInfo.State = MissionState.Completed;

        if (stageInfo.currentStepInfo.savePoint)
        {
            SaveConditonTutorialState(stageInfo.currentStepInfo.ralateConditionStage);
        }
        
        stageInfo.MoveNextStep();
    }

    /// <summary>
    /// Binds an item to the first step of its condition stage with the same step type and a
    /// matching extra value. Registration is refused when a completed step of that type comes
    /// before the match, when nothing matches, or when the match already has an item. On success
    /// the item is configured from the step and then checked against the stage's current step.
    /// </summary>
    bool RegisterConditionChildNode(ITutorialItem childNode)
    {
        ConditionTutorialStageState stageInfo = null;
        if (!conditionStageDictionary.TryGetValue(childNode.ConditionStage, out stageInfo))
            return false;
        ConditionTutorialStepItem relateStep = null;
        foreach (var item in stageInfo.stepList)
        {
            if (item.State == MissionState.Completed && item.stepType == childNode.Step)
            {
                return false;
            }

            if (item.stepType == childNode.Step
                && childNode.IsSameExtraCondition(item.extraValue))
            {
                relateStep = item;
                break;
            }
        }

        if (relateStep == null)
            return false;
        if (relateStep.tutorialItem != null)
            return false;

        relateStep.tutorialItem = childNode;
        childNode.Content = GetTutorialContent(relateStep);
        childNode.EnableTutorial = false;
        childNode.ExtraConditionValue = relateStep.extraValue;
        childNode.CompleteFunction = relateStep.completeFunction;
        RefreshConditionTutorialState(childNode);
        return true;
    }

    /// <summary>
    /// Predicts the outcome of a registration without binding anything; used when registration is
    /// deferred. Both branches keep the last matching step and scan the whole list for completed
    /// steps of the same type.
    /// </summary>
    bool CheckRegisterSuccess(ITutorialItem childNode)
    {
        if(childNode.IsConditionTutorial)
        {
            ConditionTutorialStageState stageInfo = null;
            if (!conditionStageDictionary.TryGetValue(childNode.ConditionStage, out stageInfo))
                return false;
            ConditionTutorialStepItem relateStep = null;
            foreach (var item in stageInfo.stepList)
            {
                if (item.State == MissionState.Completed && item.stepType == childNode.Step)
                {
                    return false;
                }

                if (item.stepType == childNode.Step
                    && childNode.IsSameExtraCondition(item.extraValue))
                {
                    relateStep = item;
                }
            }
            if (relateStep == null)
                return false;
            if (relateStep.tutorialItem != null)
                return false;
        }
        else
        {
            TutorialStageState stageInfo = null;
            if (!stageDictionary.TryGetValue(childNode.Stage, out stageInfo))
                return false;
            TutorialGuideStepItem relateStep = null;
            foreach (var item in stageInfo.stepList)
            {
                if (item.State == MissionState.Completed && item.stepType == childNode.Step)
                {
                    return false;
                }

                if (item.stepType == childNode.Step
                    && childNode.IsSameExtraCondition(item.extraValue))
                {
                    relateStep = item;
                }
            }

            if (relateStep == null)
                return false;
            if (relateStep.tutorialItem != null)
                return false;
        }


        return true;
    }

    /// <summary>
    /// For a condition stage whose bit is not yet set, swaps in the override step list, points the
    /// cursor at its first step and marks every step uncompleted. Each matching overrider entry is
    /// applied in turn, so the last one wins; a stage missing from the dictionary ends the search.
    /// </summary>
    public void ReplaceWithOverrideConfig(ConditionTutorialStage stage)
    {
        if (CheckConditionStageStateComplete(stage))
            return;
        foreach (var item in conditionOverriderConfig)
        {
            if (item.conditionStage == stage)
            {
                ConditionTutorialStageState stageInfo = null;
                if (!conditionStageDictionary.TryGetValue(stage, out stageInfo))
                    return;

                stageInfo.stepList = item.stepList;
                stageInfo.InitStageData();
                foreach (var step in stageInfo.stepList)
                {
                    step.State = MissionState.Uncompleted;
                }
            }
        }
    }

    /// <summary>
    /// True while the linear stage is at or before Buff in enum order, unless forced tutorials are
    /// disabled.
    /// </summary>
    public bool CheckTutorialEnabled()
    {
        if (disableForceTutorial)
            return false;

        if (currentStage <= GuideStageType.Buff)
            return true;

        return false;
    }

    /// <summary>
    /// Acts only when the item is its stage's current step and matches that step's extra value. If
    /// the step is already satisfied, it and its autoSkipCount following steps are completed, each
    /// save point among them writes its bit, and the cursor moves on; e.g. at index 1 with
    /// autoSkipCount 2, steps 1 to 3 complete and the search resumes at 4. Otherwise the item is
    /// started as in ApplyStepCommand.
    /// </summary>
    public void RefreshConditionTutorialState(ITutorialItem childNode)
    {
        ConditionTutorialStageState stageInfo = null;
        if (!conditionStageDictionary.TryGetValue(childNode.ConditionStage, out stageInfo))
            return;
        if (stageInfo.currentStepInfo == null || stageInfo.currentStepInfo.stepType != childNode.Step)
            return;
        if (!childNode.IsSameExtraCondition(stageInfo.currentStepInfo.extraValue))
            return;
        if (stageInfo.currentStepInfo.CheckConditionSatisfied())
        {
            //mark auto skip step as complete
            for (int i = stageInfo.currentIndex; i <= stageInfo.currentIndex + stageInfo.currentStepInfo.autoSkipCount; i++)
            {
                stageInfo.stepList[i].State = MissionState.Completed;
                if (stageInfo.stepList[i].savePoint)
                    SaveConditonTutorialState(stageInfo.stepList[i].ralateConditionStage);
            }
            stageInfo.currentIndex += stageInfo.currentStepInfo.autoSkipCount;
            childNode.EnableTutorial = false;
            stageInfo.MoveNextStep();
        }
        else
        {
            if (string.IsNullOrEmpty(childNode.Content) || stageInfo.currentStepInfo.disableContent)
            {
                childNode.EnableTutorial = true;
                if(childNode.DisableView)
                {
                    CompleteTutorialStageState(childNode, false);
                    childNode.EnableTutorial = false;
                }
                return;
            }

            EnableContentPanel(childNode);
        }
    }

    /// <summary>
    /// Linear counterpart, limited to the current server stage. Unlike the condition version, an
    /// item without content is only enabled here and is not completed at once for DisableView.
    /// </summary>
    public void RefreshTutorialStageState(ITutorialItem childNode)
    {
        if (currentStage != childNode.Stage)
            return;
        TutorialStageState stageInfo = null;
        if (!stageDictionary.TryGetValue(currentStage, out stageInfo))
            return;
        if (stageInfo.currentStepInfo == null || stageInfo.currentStepInfo.stepType != childNode.Step)
            return;
        if (!childNode.IsSameExtraCondition(stageInfo.currentStepInfo.extraValue))
            return;
        if (stageInfo.currentStepInfo.CheckConditionSatisfied())
        {
            //mark auto skip step as complete
            for (int i = stageInfo.currentIndex; i <= stageInfo.currentIndex + stageInfo.currentStepInfo.autoSkipCount; i++)
            {
                stageInfo.stepList[i].State = MissionState.Completed;
            }
            stageInfo.currentIndex += stageInfo.currentStepInfo.autoSkipCount;
            childNode.EnableTutorial = false;
            stageInfo.MoveNextStep();
        }
        else
        {
            if (string.IsNullOrEmpty(childNode.Content) || stageInfo.currentStepInfo.disableContent)
            {
                childNode.EnableTutorial = true;
                return;
            }

            EnableContentPanel(childNode);
        }
    }


    /// <summary>
    /// Shows the panel with the item's content and hides the hand and mask while it is open; the
    /// item is remembered for ExitContentPanel.
    /// </summary>
    public void EnableContentPanel(ITutorialItem tutorialItem)
    {
        currentProcessingItem = tutorialItem;
        contentPanel.SetActive(true);
        contentText.text = currentProcessingItem.Content;
        hand.gameObject.SetActive(false);
        mask.gameObject.SetActive(false);
        var anim = contentPanel.GetComponentInChildren<Animator>();
        if (anim)
        {
            anim.SetBool("Open", true);
        }

        if(tutorialItem.EnableHightLight)
        {
            tutorialItem.EnableHightLight = true;
        }
    }

    /// <summary>
    /// Starts the close animation and restarts the delayed hide, so repeated calls leave only one
    /// pending exit.
    /// </summary>
    public void DelayExitContentPanel()
    {
        var anim = contentPanel.GetComponentInChildren<Animator>();
        if (anim)
        {
            anim.SetBool("Open", false);
        }

        if (exitContentRoutine != null)
            StopCoroutine(exitContentRoutine);
        exitContentRoutine = StartCoroutine(ExitContentPanel());
        
    }

    /// <summary>
    /// After the delay, hides the panel and returns control to the remembered item: a highlighted
    /// item loses its highlight, any other gets its tutorial enabled. A DisableView item is then
    /// completed with force, so its target value is not checked. The field is cleared first, so a
    /// second exit finds no item.
    /// </summary>
    public IEnumerator ExitContentPanel()
    {
        yield return new WaitForSeconds(delayExitContentTime);
        contentPanel.SetActive(false);
        if(currentProcessingItem != null)
        {
            var tempItem = currentProcessingItem;
            currentProcessingItem = null;
            if (tempItem.EnableHightLight)
            {
                tempItem.EnableHightLight = false;
            }
            else
            {
                tempItem.EnableTutorial = true;
            }
            if(tempItem.DisableView)
            {
                instance.CompleteTutorialStageState(tempItem, true);
                tempItem.EnableTutorial = false;
            }
        }
    }

    /// <summary>
    /// Sends the current flag with the stage's bit added, e.g. 0b0011 with stage bit 0b1000 sends
    /// 0b1011; the local flag changes only in the reply handler.
    /// </summary>
    public void SaveConditonTutorialState(ConditionTutorialStage stage)
    {
        Debug.Log("Save stage info " + stage.ToString());
        uint newflag = conditionTutorialFlag | (uint)stage;
        ClientService.Instance.ServerService.SetTutorialFlag(newflag);
    }

    /// <summary>
    /// True when the stage's bit is in the flag, and always true when forced tutorials are
    /// disabled.
    /// </summary>
    public bool CheckConditionStageStateComplete(ConditionTutorialStage stage)
    {
        if (disableForceTutorial)
            return true;
        return (conditionTutorialFlag & (uint)stage) != 0;
    }

    public bool CheckIsUnlocked(ConditionTutorialStage stage)
    {
        if (disableForceTutorial)
            return true;
        return false;
    }

    public bool SystemWillUnlock(ConditionTutorialStage condition)
    {
        
        return false;
    }

    /// <summary>
    /// Sets extraCondition on every unlock entry for that system.
    /// </summary>
    public void ForceEnableCondition(ConditionTutorialStage stage)
    {
        foreach (var item in unlockSystemData)
        {
            if (item.systemType == stage)
                item.extraCondition = true;
        }
    }

    /// <summary>
    /// Target level of the first unlock entry for the system, or 0 when there is none.
    /// </summary>
    public int GetUnlockCondition(ConditionTutorialStage stage)
    {
        foreach (var item in unlockSystemData)
        {
            if (item.systemType == stage)
                return item.targetLevel;
        }
        return 0;
    }

    /// <summary>
    /// Builds the dictionaries before sending the two requests, because their replies read them.
    /// </summary>
    public void Init()
    {
        
        SetupTutorialStageState();
        var service = ClientService.Instance;
        service.ServerService.GetTutorialState();
        service.ServerService.GetTutorialFlag();
    }

    /// <summary>
    /// Resets runtime state for a new session. The backing fields are written directly, so the
    /// setters' queue replays and mask changes do not run; the config lists are kept, and Init
    /// rebuilds the dictionaries from them.
    /// </summary>
    public void Clean()
    {
        pendingRegisterActions?.Clear();
        pendingConflictActions?.Clear();
        stageDictionary?.Clear();
        conditionStageDictionary?.Clear();

        conditionTutorialFlag = 0;
        useOpaqueMask = false;
        unlockingSystem = false;
        currentStage = GuideStageType.None;

        currentProcessingItem = null;

        levelOverlapPanelEnabled = false;
    }

    #region Ui Effect Interface

    /// <summary>
    /// Maps a world position seen by the given camera to the same screen point under renderCamera,
    /// then sets its depth to distance, so an overlay object placed there lines up with the
    /// original on screen.
    /// </summary>
    public Vector3 TransformPosition(Vector3 position, Camera camera)
    {
        Vector3 screenPos = camera.WorldToScreenPoint(position);
        screenPos.z = 0;
        Vector3 transformedPos = renderCamera.ScreenToWorldPoint(screenPos);
        transformedPos.z = distance;
        return transformedPos;
    }

    /// <summary>
    /// Transparent keeps the mask's color but sets its alpha to 0; otherwise the color captured in
    /// Awake comes back.
    /// </summary>
    public void EnableTransparenMask(bool transparent)
    {
        if(transparent)
        {
            var color = mask.color;
            color.a = 0;
            mask.color = color;
        }
        else
        {
            mask.color = originalMaskColor;
        }
    }

    public void DisableHand()
    {
        hand.gameObject.SetActive(false);
        mask.gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves an object under renderRoot at a world position with unit scale, placing it last among
    /// its siblings or at index 1. It and all its descendants, inactive ones included, move to
    /// renderRoot's layer. The hand is not touched.
    /// </summary>
    public void SetPositionIgnoreHand(Vector3 position, Transform other, bool beforeContent = false)
    {
        other.SetParent(renderRoot);
        if(beforeContent)
        {
            other.SetAsLastSibling();
        }
        else
        {
            other.SetSiblingIndex(1);
        }
        other.transform.position = position;
        other.transform.localScale = Vector3.one;
        var childs = other.GetComponentsInChildren<Transform>(true);
        foreach (var child in childs)
        {
            child.gameObject.layer = renderRoot.gameObject.layer;
        }
    }

    /// <summary>
    /// Places the object the same way at sibling index 1, then moves the hand to the position and
    /// shows hand and mask if the hand is not already active in the hierarchy.
    /// </summary>
    public void SetPositionData(Vector3 position, Transform other)
    {
        other.SetParent(renderRoot);
        other.SetSiblingIndex(1);
        other.transform.position = position;
        other.transform.localScale = Vector3.one;
        var childs = other.GetComponentsInChildren<Transform>(true);
        foreach (var child in childs)
        {
            child.gameObject.layer = renderRoot.gameObject.layer;
        }

        hand.transform.position = position;

        if(!hand.gameObject.activeInHierarchy)
        {
            hand.gameObject.SetActive(true);
            mask.gameObject.SetActive(true);
        }
    }

    #endregion

    #region Tutorial Guide logic

    /// <summary>
    /// Completes the current linear step for an item of the current stage with the same step type;
    /// condition items go to CompleteConditionTutorial. Unless forced, the bound step's item value
    /// must reach the target. The cursor moves on only while some step is still uncompleted. Once
    /// State reports completed, where a first uncompleted Low step counts as done, the server is
    /// asked for the next stage number.
    /// </summary>
    public void CompleteTutorialStageState(ITutorialItem childNode, bool force = false)
    {
        if(childNode.IsConditionTutorial)
        {
            CompleteConditionTutorial(childNode, force);
            return;
        }
        if (currentStage != childNode.Stage)
            return;
        TutorialStageState stageInfo = null;
        if (!stageDictionary.TryGetValue(currentStage, out stageInfo))
            return;
        if (stageInfo.currentStepInfo == null || stageInfo.currentStepInfo.stepType != childNode.Step)
            return;
        if (!force && !stageInfo.currentStepInfo.CheckConditionSatisfied())
        {
            if (enableDebug)
            {
                Debug.LogFormat("{0}/{1} completed , but other condition not satisfied ", childNode.Stage, childNode.Step);
            }
            return;
        }
        
        if (enableDebug)
        {
            Debug.LogFormat("{0}/{1} completed ", childNode.Stage, childNode.Step);
        }
        childNode.EnableTutorial = false;
        stageInfo.currentStepInfo.State = MissionState.Completed;

        if (stageInfo.RealState != MissionState.Completed)
            stageInfo.MoveNextStep();

        if (stageInfo.State == MissionState.Completed)
        {
            // Only a request; currentStage changes in the reply handler, which then rebuilds all
            // stages.
            ClientService.Instance.ServerService.SetTutorialState((int)currentStage + 1);
        }
    }
    
    /// <summary>
    /// Releases the binding only if the last step of that step type holds this item; other steps
    /// keep their items.
    /// </summary>
    public void UnRegisterConditionChildNode(ITutorialItem childNode)
    {
        ConditionTutorialStageState stageInfo = null;
        if (!conditionStageDictionary.TryGetValue(childNode.ConditionStage, out stageInfo))
            return;

        ConditionTutorialStepItem relateStep = null;
        foreach (var item in stageInfo.stepList)
        {
            if (item.stepType == childNode.Step)
            {
                relateStep = item;
            }
        }
        if (relateStep == null || relateStep.tutorialItem != childNode)
            return;
        relateStep.tutorialItem = null;
    }

    bool CheckConflictWithLevelPanel(ITutorialItem childNode)
    {
        return false;
    }

    /// <summary>
    /// Binds an item to its step, or defers the call while a system is unlocking and returns the
    /// predicted outcome. A linear item binds to the last step of its stage with the same step type
    /// and a matching extra value. It is refused if any step of that type is completed or the step
    /// is already bound. It is then checked against the current step, which may complete that step
    /// at once.
    /// </summary>
    public bool RegisterTutorialChildNode(ITutorialItem childNode)
    {
        if(UnlockingSystem)
        {
            // When UnlockingSystem turns false, the queued call runs this method again and goes
            // through every check anew.
            pendingRegisterActions.Enqueue(delegate ()
            {
                RegisterTutorialChildNode(childNode);
            });
            return CheckRegisterSuccess(childNode);
        }

        if (LevelOverlapPanelEnabled)
        {
            if (CheckConflictWithLevelPanel(childNode))
            {
                pendingConflictActions.Enqueue(delegate ()
                {
                    RegisterTutorialChildNode(childNode);
                });
                return CheckRegisterSuccess(childNode);
            }
        }

        if(childNode.IsConditionTutorial)
        {
            return RegisterConditionChildNode(childNode);
        }
        TutorialStageState stageInfo = null;
        if (!stageDictionary.TryGetValue(childNode.Stage, out stageInfo))
            return false;

        TutorialGuideStepItem relateStep = null;
        foreach (var item in stageInfo.stepList)
        {
            if (item.State == MissionState.Completed && item.stepType == childNode.Step)
            {
                return false;
            }

            if (item.stepType == childNode.Step 
                && childNode.IsSameExtraCondition(item.extraValue))
            {
                relateStep = item;
            }
        }

        if (relateStep == null)
            return false;
        if (relateStep.tutorialItem != null)
            return false;

        relateStep.tutorialItem = childNode;
        childNode.Content = GetTutorialContent(relateStep);
        childNode.EnableTutorial = false;
        childNode.ExtraConditionValue = relateStep.extraValue;
        childNode.CompleteFunction = relateStep.completeFunction;
        RefreshTutorialStageState(childNode);
        return true;
    }

    /// <summary>
    /// Condition items go to the condition version; for a linear item, only the last step of that
    /// type is released, and only if it holds this item.
    /// </summary>
    public void UnRegisterTutorialChildNode(ITutorialItem childNode)
    {
        if (childNode.IsConditionTutorial)
        {
            UnRegisterConditionChildNode(childNode);
            return;
        }
        TutorialStageState stageInfo = null;
        if (!stageDictionary.TryGetValue(childNode.Stage, out stageInfo))
            return;

        TutorialGuideStepItem relateStep = null;
        foreach (var item in stageInfo.stepList)
        {
            if(item.stepType == childNode.Step)
            {
                relateStep = item;
            }
        }
        if (relateStep == null || relateStep.tutorialItem != childNode)
            return;
        relateStep.tutorialItem = null;
    }

    #endregion

    #region Content Setup for localize

    public string GetTutorialContent(TutorialGuideStepItem item)
    {
        return string.Empty;
    }

    public string GetTutorialContent(ConditionTutorialStepItem item)
    {
        return string.Empty;
    }


    #endregion
    #region context menu
    /// <summary>
    /// Editor helper that replaces tutorialConfigData with one empty stage per GuideStageType
    /// value, skipping None and MaxCount; any configured steps are discarded.
    /// </summary>
    [ContextMenu("Init Stage List")]
    void InitStageList()
    {
        tutorialConfigData = new List<TutorialStageState>();
        var enums = System.Enum.GetValues(typeof(GuideStageType));
        foreach (var item in enums)
        {
            if ((GuideStageType)item == GuideStageType.MaxCount || (GuideStageType)item == GuideStageType.None)
                continue;
            tutorialConfigData.Add(new TutorialStageState((GuideStageType)item));
        }
            
    }

    /// <summary>
    /// Prints one localization key per step type, the prefix followed by the name, and three
    /// numbered keys for ClickAvatar, e.g. Tutorial.ClickAvatar1 through Tutorial.ClickAvatar3.
    /// </summary>
    static void OutputTutorialKey()
    {
        StringBuilder sb = new StringBuilder();
        var names = System.Enum.GetNames(typeof(GuideStepType));
        foreach (var item in names)
        {
            if(item == "ClickAvatar")
            {
                sb.AppendLine(string.Format("{0}{1}{2}", TutorialLoacalize, item, "1"));
                sb.AppendLine(string.Format("{0}{1}{2}", TutorialLoacalize, item, "2"));
                sb.AppendLine(string.Format("{0}{1}{2}", TutorialLoacalize, item, "3"));
            }
            else
                sb.AppendLine(string.Format("{0}{1}", TutorialLoacalize, item));
        }

        System.Console.Write(sb.ToString());
    }
    #endregion
}
