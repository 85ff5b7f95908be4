/*
 * The stage, step and condition keys of the tutorial guide (TutorialGuideManager, TutorialItemBinder)
 * and the interface of a guided UI item. Stages run in order from None; the forced guide is on up
 * to Buff and ends at MaxCount, the highest stage the server saves (3). Condition stages are bit flags
 * saved together as one uint.
 */
using Gravity.DontDance;

public enum GuideStageType
{
    None,
    Basic,
    Buff,
    MaxCount,
}

public enum GuideStepType
{
    None,
    ClickAvatar,
}

public enum StepImportance
{
    Normal,
    Low,
}

[System.Flags]
public enum ConditionTutorialStage
{
    None = 0,
}

public interface ITutorialItem
{
    GuideStageType Stage { get; }
    GuideStepType Step { get; }
    ConditionTutorialStage ConditionStage { get; }
    bool IsConditionTutorial { get; }
    int CurrentValue { get; }
    int ExtraConditionValue { get; set; }
    KPICompleteFunction CompleteFunction { set; }
    string Content { get; set; }
    bool EnableTutorial { get; set; }
    bool EnableHightLight { get; set; }
    bool DisableView { get; }
    bool IsSameExtraCondition(int value);
}
