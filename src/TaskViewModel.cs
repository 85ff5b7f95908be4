/*
 * Tracks in-level task progress for data binding. Each GameTaskModel holds progress for one KPI
 * type. Setting CurrentDoneProgress re-evaluates completion against MaxProgress using
 * completeFunction, updates any dependency, and reformats the rich-text progress string and ratio.
 * TaskViewModel is a scene singleton. It builds one running-total model per KPI config and, in
 * story levels, task models from level data grouped by KPI type. It routes absolute, maximum and
 * incremental updates to both sets. UpdateStatisticData snapshots the totals into a
 * LevelEndMessage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Gravity.DataBinding;
using Gravity.DontDance;
using System;

//任务的打包类
[Serializable]
public class GameTaskModel : BindableObject
{
    private const string HasDoneDesc = "<color=#00FF36FF>已完成</color>";

    public KPIType dataType;
    /// <summary>
    /// Selects the comparison between current progress and the target that counts as done.
    /// </summary>
    public KPICompleteFunction completeFunction;

    public string descFormater;

    //任务名称
    [SerializeField] private string taskName;

    //任务图标名称
    [SerializeField] private string iconName;

    //是否已完成
    private bool isDone;

    //完成比
    private float doneRatio;

    //当前完成进度
    [SerializeField] private float currentDoneProgress;


    //完成任务需要达成的累计进度依赖的任务对象
    internal GameTaskModel dependencyTarget;

    //任务最大进度
    private float maxProgress;

    //数据绑定属性

    //任务描述
    private string description;

    //进度描述
    private string progressDesc;

    //格式样式表达式
    private string formater;

    //任务获得奖励
    private ObservableList<RewardItemModel> rewardsList;

    //任务图标
    private string taskIconName;

    //任务的目标值
    private int targetValue;

    /// <summary>
    /// Fired by the IsDone setter whenever the done state changes.
    /// </summary>
    private AnimatorTrigger fxPlayEvent = new AnimatorTrigger();

    //任务总的值
    private float totalProgress;

    public AnimatorTrigger FxPlayEvent
    {
        get { return fxPlayEvent; }
        set { SetProperty(ref fxPlayEvent, value); }
    }
    public float TotalProgress
    {
        get { return totalProgress; }
        set { SetProperty(ref totalProgress, value); }
    }

    public string TaskIconName
    {
        get { return taskIconName; }
        set { SetProperty(ref taskIconName, value); }
    }

    public int TargetValue
    {
        get { return targetValue; }
        set { SetProperty(ref targetValue, value); }
    }

    public ObservableList<RewardItemModel> RewardsList
    {
        get { return rewardsList; }
        set { SetProperty(ref rewardsList, value); }
    }


    //格式化的显示
    public string ProgressDesc
    {

        get { return progressDesc; }

        set { SetProperty(ref progressDesc, value); }
    }

    //任务最大进度比较
    public float MaxProgress
    {
        get
        {
            return maxProgress;
        }

        set
        {
            // Returns early when SetProperty reports false. Otherwise it rewrites both
            // descriptions; with current 3.7 and max 10, ProgressDesc becomes
            // "<color=yellow>3</color>/10", because the int casts truncate.
            if(!SetProperty(ref maxProgress, value))
                return;
            Description = string.Format("{0}", maxProgress);
            ProgressDesc = string.Format("<color=yellow>{0}</color>/{1}", (int)currentDoneProgress, (int)maxProgress);
        }
    }

    //任务描述
    public string Description
    {
        get { return description; }

        set { SetProperty(ref description, value); }
    }

    public string IconName
    {
        get
        {
            return iconName;
        }

        set
        {
            SetProperty(ref iconName, value);
        }
    }

    //任务名称
    public string TaskName
    {
        get { return taskName; }

        set { SetProperty(ref taskName, value); }
    }

    //是否已经完成
    public bool IsDone
    {
        get
        {
            return isDone;
        }

        set
        {
            // The trigger fires on a change in either direction, including going back to not done.
            if (SetProperty(ref isDone, value))
                FxPlayEvent.SetTrigger();
        }
    }

    //格式化完成的比例百分比
    public float DoneRatio
    {
        get
        {
            // A stored ratio of 0 (or nearly 0) is reported as 0.01.
            if (Mathf.Approximately(doneRatio, 0f))
                return 0.01f;
            return doneRatio;
        }

        set
        {
            SetProperty(ref doneRatio, value);
        }
    }

    //当前的完成进度
    public float CurrentDoneProgress
    {
        get
        {
            return currentDoneProgress;
        }

        set
        {
            // When completion holds and there is no dependency, the ratio is set to 1 and IsDone
            // to true. With a dependency, IsDone on both is set only when the dependency is also
            // done; otherwise IsDone keeps its previous value.
            if (!SetProperty(ref currentDoneProgress, value))
                return;

            if (CheckDone())
            {
                if (dependencyTarget == null)
                {
                    DoneRatio = 1;
                    IsDone = true;
                }
                else if (dependencyTarget.CheckDone())
                {
                    IsDone = true;
                    dependencyTarget.IsDone = true;
                }
            }
            else
            {
                IsDone = false;
            }
            //只有在游戏任务表中才有刷新显示
            if (TaskViewModel.Instance ? TaskViewModel.Instance.CheckContainsTask(dataType) : true)
            {
                //如果当前进度已经达到，那个变换格式和颜色
                bool check = CheckDone();
                string format = String.Empty;
                if (dataType == KPIType.TimeTicks && check)
                    //时间的不进行样式变化
                    format = "<color=white>{0:}</color>/{1}";
                else
                    format = !check ? "<color=red>{0:}</color>/{1}" : "<color=#00ff36ff>{0:}/{1}</color>";
                // Values are rounded for display. With current 7.6 and max 10 under GreaterEqual,
                // the result is "<color=red>8</color>/10", because 7.6 is not yet done.
                ProgressDesc = string.Format(format, Mathf.RoundToInt(currentDoneProgress), Mathf.RoundToInt(maxProgress));
                // The stored formater wraps the string; "{0}" leaves it unchanged.
                if (!string.IsNullOrEmpty(formater))
                    ProgressDesc = string.Format(formater, ProgressDesc);
                // Float division, so a max of 0 gives Infinity or NaN rather than an exception.
                DoneRatio = currentDoneProgress / maxProgress;
            }

        }
    }

    //检查是否结束
    public bool CheckDone(float overrideTargetValue)
    {
        // Same rules as CheckDone(), but against the given value; Equal and NotEqual use exact
        // float comparison.
        switch (completeFunction)
        {
            case KPICompleteFunction.Never:
                return false;
            case KPICompleteFunction.Less:
                return currentDoneProgress < overrideTargetValue;
            case KPICompleteFunction.LessEqual:
                return currentDoneProgress <= overrideTargetValue;
            case KPICompleteFunction.Greater:
                return currentDoneProgress > overrideTargetValue;
            case KPICompleteFunction.GreaterEqual:
                return currentDoneProgress >= overrideTargetValue;
            case KPICompleteFunction.Equal:
                return currentDoneProgress == overrideTargetValue;
            case KPICompleteFunction.NotEqual:
                return currentDoneProgress != overrideTargetValue;
            case KPICompleteFunction.Always:
                return true;
            default:
                return false;
        }
    }

    //检查是否结束
    public bool CheckDone()
    {
        switch (completeFunction)
        {
            case KPICompleteFunction.Never:
                return false;
            case KPICompleteFunction.Less:
                return currentDoneProgress < MaxProgress;
            case KPICompleteFunction.LessEqual:
                return currentDoneProgress <= MaxProgress;
            case KPICompleteFunction.Greater:
                return currentDoneProgress > MaxProgress;
            case KPICompleteFunction.GreaterEqual:
                return currentDoneProgress >= MaxProgress;
            case KPICompleteFunction.Equal:
                return currentDoneProgress == MaxProgress;
            case KPICompleteFunction.NotEqual:
                return currentDoneProgress != MaxProgress;
            case KPICompleteFunction.Always:
                return true;
            default:
                return false;
        }
    }
    //绝对赋值
    public void DataUpdateNotify(float data, bool onlyApplyMax = false)
    {
        if (!onlyApplyMax)
        {
            CurrentDoneProgress = data;
        }
        else
        {
            // Keeps the larger value. With current 5 and data 3, 5 is assigned back, so
            // SetProperty receives an unchanged value.
            CurrentDoneProgress = data > CurrentDoneProgress ? data : CurrentDoneProgress;
        }
    }

    //做增量赋值
    public void DataAddNotify(float data)
    {
        // Reads through the getter and writes through the setter, so an increment triggers the
        // same completion and formatting logic.
        CurrentDoneProgress += data;
    }
    public GameTaskModel()
    {}
    /// <summary>
    /// A null config leaves every field at its default, including a null RewardsList. MaxProgress
    /// is set here, before any formater exists.
    /// </summary>
    public GameTaskModel(KPIConfig config, float targetValue)
    {
        if(config == null)return;
        dataType = config.Type;
        completeFunction = config.Function;
        MaxProgress = targetValue;
        RewardsList = new ObservableList<RewardItemModel>();
    }

    #region 替换预设格式的数据源

    /// <summary>
    /// 根据控表数据切换表达式
    /// </summary>
    /// <param name="desc"></param>
    /// <param name="iconName"></param>
    /// <param name="taskTextDesc"></param>
    public void UpdateDescIconName(string desc, string iconName, string taskTextDesc)
    {
        // Builds the first progress string from unrounded values: white for TimeTicks, red
        // otherwise. It then wraps that string with desc and stores desc as formater, which later
        // progress updates reuse.
        if (dataType == KPIType.TimeTicks)
            ProgressDesc = string.Format("<color=white>{0:}</color>/{1}", currentDoneProgress, MaxProgress);
        else
            ProgressDesc = string.Format("<color=red>{0:}</color>/{1}", currentDoneProgress, MaxProgress);
        ProgressDesc = string.Format(desc, ProgressDesc);
        Description = taskTextDesc;
        IconName = iconName;
        TaskIconName = iconName;
        this.formater = desc;
    }

    public void UpdateTargetValue(int targetValue)
    {
        TargetValue = targetValue;
    }

    #endregion
}



public class TaskViewModel : BindableMonoBehaviour
{

    #region 对应的数据绑定字段

    //////////////////绑定字段定义//////////////////////
    private const string ViewModelBindName = "TaskViewModel";
    #endregion

    /// <summary>
    /// Set from the level type in LoadTaskData; endless levels hide the task view.
    /// </summary>
    public bool isEndlessLevel;
    //调试模式
    public bool enableDebug;
    //当前任务列表
    public List<GameTaskModel> taskModelList;
    //任务集合
    private Dictionary<KPIType, List<GameTaskModel>> currentTaskModelContainer;

    /// <summary>
    /// One running-total model per KPI type. currentTaskModelContainer holds the level's tasks,
    /// possibly several per type.
    /// </summary>
    private Dictionary<KPIType, GameTaskModel> taskModelDictionary;

    //当前关卡任务列表
    private List<GameTaskModel> currentLevelTaskList;
    //当前选中的任务关卡的
    public List<GameTaskModel> CurrentLevelTaskList { get { return currentLevelTaskList; } }
    //剧情模式，需要刷新的关卡任务描述
    private string levelTaskDescription;
    //剧情模式，当前关卡的描述信息
    public string LevelTaskDescription
    {
        get { return levelTaskDescription; }

        set { SetProperty(ref levelTaskDescription, value); }
    }



#region Story Mode View Setting

    private bool disableTaskView;

    public bool DisableTaskView
    {
        get { return disableTaskView; }
        set { SetProperty(ref disableTaskView, value); }
    }

    private bool isHaveTimeTask;

    //有没有剩余时间的任务

    public bool IsHaveTimeTask
    {
        get { return isHaveTimeTask; }

        set { SetProperty(ref isHaveTimeTask, value); }
    }
    private GameTaskModel timeTaskModel;
    public GameTaskModel TimeTaskModel { get { return timeTaskModel; } }

    /// <summary>
    /// 检查任务列表里有无其他任务
    /// </summary>
    private bool isHaveOtherTask;

    public bool IsHaveOtherTask
    {
        get { return isHaveOtherTask; }

        set { SetProperty(ref isHaveOtherTask, value); }
    }
#endregion
    //////////////////任务列表数据区块//////////////////////
    private ObservableList<GameTaskModel> otherTaskItems;

    public ObservableList<GameTaskModel> OtherTaskItems
    {
        get { return otherTaskItems; }

        set { SetProperty(ref otherTaskItems, value); }
    }


    private static TaskViewModel instance;
    /// <summary>
    /// Finds the component in the scene on first access, or after OnDisable clears it, and logs
    /// when none exists.
    /// </summary>
    public static TaskViewModel Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType(typeof(TaskViewModel)) as TaskViewModel;
                if (!instance)
                {
                    Debug.Log("Can not find TaskViewModel instance");
                }
            }
            return instance;
        }
    }

    private void Awake()
    {
        // Collections are created before LoadTaskData, which replaces the two dictionaries with
        // fresh ones.
        instance = this;
        currentLevelTaskList = new List<GameTaskModel>();
        taskModelDictionary = new Dictionary<KPIType, GameTaskModel>();
        currentTaskModelContainer = new Dictionary<KPIType, List<GameTaskModel>>();
        otherTaskItems = new ObservableList<GameTaskModel>();
        LoadTaskData();
    }

    private void OnDisable()
    {
        instance = null;
    }

    void Start()
    {
        BindingManager.Instance.AddSource(this, ViewModelBindName);
    }

    void OnDestroy()
    {
        BindingManager bm = BindingManager.Instance;
        if (bm != null)
            bm.RemoveSource(this);
        currentTaskModelContainer.Clear();
        taskModelDictionary.Clear();
        // taskModelList is the serialized public list that LoadTaskData appended to.
        taskModelList.Clear();
    }

    /// <summary>
    /// 重置任务列表数据
    /// </summary>
    public void ResetTaskData()
    {
    }

    /// <summary>
    /// 初始化数据信息
    /// </summary>
    private void LoadTaskData()
    {
        // Without external data nothing is loaded, and DisableTaskView is left unchanged.
        if(!InGameData.Instance.UseExternalData)return;
        GameDataSet data = GameDataSet.Instance;
        taskModelDictionary = new Dictionary<KPIType, GameTaskModel>();
        currentTaskModelContainer = new Dictionary<KPIType, List<GameTaskModel>>();
        //预加载对应的控值数据
        foreach (var pair in data.kpiConfigDictionary)
        {
            // Running totals use a max of 1. Their dataType is then set to the dictionary key.
            GameTaskModel task = new GameTaskModel(pair.Value, 1);
            taskModelDictionary.Add(pair.Key, task);
            task.dataType = pair.Key;
            taskModelList.Add(task);
        }
        isEndlessLevel = LevelManager.Instance.levelType == LevelType.EndlessLevel;
        DisableTaskView = isEndlessLevel;
        if (!isEndlessLevel)//无尽模式下禁掉任务界面
        {
            //剧情模式下，初始化对应的任务列表
            InitStoryModeTask();
        }
    }

    /// <summary>
    /// 刷新对应类型的数值化指标数据
    /// </summary>
    /// <param name="data">数据</param>
    /// <param name="dataType">数据类型</param>
    public void UpdateData(float data, KPIType dataType)
    {
        // The running total and each level task of the type receive the same absolute value.
        GameTaskModel model = null;
        if (taskModelDictionary.TryGetValue(dataType, out model))
        {
            model.DataUpdateNotify(data);
        }
        List<GameTaskModel> list;
        if (currentTaskModelContainer.TryGetValue(dataType, out list))
        {
            for (int i = 0; i < list.Count; i++)//遍历统一类型的任务列表数据，做对应的数据赋值
            {
                list[i].DataUpdateNotify(data);
            }
        }
    }

    /// <summary>
    /// 检查任务列表里面是否有对应数据的控值
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool CheckContainsTask(KPIType type)
    {
        // True only for types that have at least one level task; GameTaskModel uses this to decide
        // whether to reformat.
        return currentTaskModelContainer.ContainsKey(type);
    }

    /// <summary>
    /// 刷新对应类型的数值化指标数据，取数值和当前数值的最大值
    /// </summary>
    /// <param name="data">数据</param>
    /// <param name="dataType">数据类型</param>
    public void UpdateDataWithMax(float data, KPIType dataType)
    {
        GameTaskModel model = null;
        if (taskModelDictionary.TryGetValue(dataType, out model))
        {
            model.DataUpdateNotify(data, true);
        }
        List<GameTaskModel> list;
        if (currentTaskModelContainer.TryGetValue(dataType, out list))
        {
            for (int i = 0; i < list.Count; i++)//遍历统一类型的任务列表数据，做对应的数据赋值
            {
                list[i].DataUpdateNotify(data, true);
            }
        }
    }
    /// <summary>
    /// 对应类型的增量指数类型的添加
    /// </summary>
    /// <param name="data"></param>
    /// <param name="dataType"></param>
    public void AddData(float data, KPIType dataType)
    {
        GameTaskModel model = null;
        if (taskModelDictionary.TryGetValue(dataType, out model))
        {
            model.DataAddNotify(data);
        }
        List<GameTaskModel> list;
        if (currentTaskModelContainer.TryGetValue(dataType, out list))
        {
            for (int i = 0; i < list.Count; i++)//遍历统一类型的任务列表数据，做对应的数据赋值
            {
                list[i].DataAddNotify(data);
            }
        }
    }

    /// <summary>
    /// 往任务模块集合列表里面添加对应任务
    /// </summary>
    /// <param name="model"></param>
    public void AddModelToDictionary(GameTaskModel model)
    {
        // Appends to the existing list for the type, or starts a new one-element list.
        if (model == null)
            return;
        if (currentTaskModelContainer.ContainsKey(model.dataType))
        {
            currentTaskModelContainer[model.dataType].Add(model);
            return;
        }
        currentTaskModelContainer.Add(model.dataType, new List<GameTaskModel>() { model });
    }

    /// <summary>
    /// 初始化剧情模式下的任务列表
    /// </summary>
    private void InitStoryModeTask()
    {
        GameDataSet datas = GameDataSet.Instance;
        var kpiDictionary = datas.kpiConfigDictionary;
        otherTaskItems.Clear();
        // Only levels loaded from external data get tasks; otherwise the lists stay empty.
        if (InGameData.Instance && InGameData.Instance.UseExternalData)
        {
            LevelData ld = datas.GetLevelData(GlobalManager.Instance.levelData.lastLevelID);
            if (ld == null || ld.LevelTasks == null)
                return;
            LevelTaskDescription = ld.LevelTaskDescription;
            foreach (var taskID in ld.LevelTasks)
            {
                var taskData = datas.GetLevelTaskData(taskID);
                // The config dictionary indexer throws if the task's type has no KPI config.
                var task = new GameTaskModel(kpiDictionary[taskData.TaskType], taskData.TaskTargetValue);
                task.dataType = taskData.TaskType;
                // "{0}" as formater leaves the progress string unwrapped.
                task.UpdateDescIconName("{0}", taskData.TaskTypeIconName, taskData.TaskTypeDescription);
                task.UpdateTargetValue(taskData.TaskTargetValue);
                AddModelToDictionary(task);
                currentLevelTaskList.Add(task);
                //界面布局调整
                if (task.dataType == KPIType.TimeTicks)
                {
                    timeTaskModel = task;
                    IsHaveTimeTask = true;
                }
                else
                {
                    otherTaskItems.Add(task);
                    IsHaveOtherTask = true;
                }
            }
        }
    }


    /// <summary>
    /// 更新数据统计字段
    /// </summary>
    public LevelEndMessage UpdateStatisticData()
    {
        var message = new LevelEndMessage();
        foreach (var pair in taskModelDictionary)
        {
            // Totals are rounded up, so 3.2 is reported as 4.
            message.valueDictionary.Add(pair.Key, Mathf.CeilToInt(pair.Value.CurrentDoneProgress));
        }
        return message;
    }

}
