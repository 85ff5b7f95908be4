/*
 * Holds the tunable gameplay values in GameDataSourceModel and one persistent GlobalManager that
 * owns them. The manager snapshots the model once in Awake. Every AddModifier or RemoveModifier
 * call runs Refresh, which copies that snapshot back into the same live model and then lets each
 * registered IDataModifier adjust it in turn, so effects never build on earlier results. Game code
 * reads and writes any value by key through ModifyDataType, and uses TestPropobilty or
 * CheckHasAbility to turn a value into a chance roll or a stock of uses. Static helpers print
 * generated source text, and MainMenuStateName lists screen and dialog names.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.Events;

[System.Serializable]
public class GameDataSourceModel : Gravity.DataBinding.BindableObject
{
    /// <summary>
    /// Not one of the float tuning values: CopyClone skips it, and LoadData sets it back to false
    /// on every Refresh.
    /// </summary>
    public bool inGamePlay;

    /// <summary>
    /// Only these two values are private fields behind properties, so only they are written through
    /// SetProperty with a property name that bindings can observe. Every other tuning value below
    /// is a plain public field written silently.
    /// </summary>
    [SerializeField] private float scoreScale;
    [SerializeField] private float goldScale;
    public float ScoreScale
    {
        get { return scoreScale; }
        set { this.SetProperty(ref scoreScale, value, "ScoreScale"); }
    }
    public float GoldScale
    {
        get { return goldScale; }
        set { this.SetProperty(ref goldScale, value, "GoldScale"); }
    }
    /// <summary>
    /// Each float below is matched by a ModifyDataType case in GetFloatParameter, SetFloatParameter
    /// and CopyClone. A value missing from the switches reads as 0 and ignores writes by key, and
    /// one missing from CopyClone is left out of the reset that Refresh performs.
    /// </summary>
    public float extraGameTime;
    public float extraStartPointTime;
    public float beginRecycleCount;
    public float protectTileBombTimes;
    public float extraDownTimeScale;
    public float extraTileBombTime;
    public float bombCreatePropobility;
    public float almightyCreatePropobility;

    public float accComboScore;
    public float accComboCoin;
    public float destroyTileScore;
    public float destroyTileCoin;
    public float clickTileScore;

    public float replaceCreateTime;
    public float protectionCreateCount;
    
    
    public float dangerScore;
    public float goalZoneScoreScale;

    public float timeMoneyScale;
    public float abilityScale;
    public float goodsPriceScale;

    public float skillReplaceCreatePropobility;
    public float skillProtectionCreatePropobility;
    
    public float explosionProtectAlways;
    
    public float accScoreDuration;
    public float accCoinDuration;

    /// <summary>
    /// A string, not a float, so both the reflection helper and CopyClone pass over it.
    /// </summary>
    public readonly string BindName = "GameDataSourceModel";

    /// <summary>
    /// MemberwiseClone copies every field at once. All tuning values are floats or bools, so later
    /// changes to the original do not show in the copy. GlobalManager keeps such a copy as the
    /// baseline that Refresh restores.
    /// </summary>
    public GameDataSourceModel Clone()
    {
        return (GameDataSourceModel) MemberwiseClone();
    }

    /// <summary>
    /// Turns a value into a chance roll. A value that MathUtility.Approximately matches to 0 fails
    /// without drawing a random number. Otherwise a uniform draw between 0 and 1 is compared
    /// against the value: bombCreatePropobility 0.25 succeeds on about one call in four, and a
    /// negative value never succeeds.
    /// </summary>
    public bool TestPropobilty(ModifyDataType type)
    {
        if(MathUtility.Approximately(GetFloatParameter(type),0))
            return false;

        if (UnityEngine.Random.Range(0, 1f) < GetFloatParameter(type))
            return true;

        return false;
    }
    
    /// <summary>
    /// Treats the value as a stock of uses. It returns false once the value is approximately 0,
    /// otherwise true, and with decreaseNumber it spends one use through SetFloatParameter. With
    /// protectTileBombTimes at 2, three consuming calls return true, true, false and leave the
    /// value at 0.
    /// </summary>
    public bool CheckHasAbilitySimple(ModifyDataType type, bool decreaseNumber)
    {
        var value = GetFloatParameter(type);

        if (Mathf.Approximately(value, 0))
            return false;
        
        if(decreaseNumber)
            SetFloatParameter(value - 1, type);
        
        return true;
    }
    
    /// <summary>
    /// The same stock-of-uses check; without decreaseNumber it only tests the value and leaves it
    /// unchanged. Uses are spent in whole steps of 1, so only a value that lands on 0 stops further
    /// successes.
    /// </summary>
    public bool CheckHasAbility(ModifyDataType type, bool decreaseNumber)
    {
        var value = GetFloatParameter(type);

        if (Mathf.Approximately(value, 0))
            return false;

        if (decreaseNumber)
            SetFloatParameter(value - 1, type);

        return true;
    }

    #region GameDataSource Getter and Setter

    /// <summary>
    /// Maps a ModifyDataType to its backing value so that modifiers and game code can read any
    /// tuning value by key. None, and any type without a case, return 0, which TestPropobilty and
    /// CheckHasAbility treat as disabled.
    /// </summary>
    public float GetFloatParameter(ModifyDataType type)
    {
        switch (type)
        {
            case ModifyDataType.ScoreScale:
                return ScoreScale;

            case ModifyDataType.GoldScale:
                return GoldScale;

            case ModifyDataType.ExtraGameTime:
                return extraGameTime;
            
           
            case ModifyDataType.ExtraStartPointTime:
                return extraStartPointTime;
            case ModifyDataType.BeginRecycleCount:
                return beginRecycleCount;
            case ModifyDataType.ProtectTileBombTimes:
                return protectTileBombTimes;
            case ModifyDataType.ExtraDownTimeScale:
                return extraDownTimeScale;
            case ModifyDataType.ExtraTileBombTime:
                return extraTileBombTime;
            case ModifyDataType.BombCreatePropobility:
                return bombCreatePropobility;
            case ModifyDataType.AlmightyCreatePropobility:
                return almightyCreatePropobility;
            case ModifyDataType.AccComboScore:
                return accComboScore;
            case ModifyDataType.AccComboCoin:
                return accComboCoin;
            case ModifyDataType.DestroyTileScore:
                return destroyTileScore;
            case ModifyDataType.DestroyTileCoin:
                return destroyTileCoin;
            case ModifyDataType.ClickTileScore:
                return clickTileScore;
            case ModifyDataType.ReplaceCreateTime:
                return replaceCreateTime;
            case ModifyDataType.ProtectionCreateCount:
                return protectionCreateCount;
            case ModifyDataType.DangerScore:
                return dangerScore;
            case ModifyDataType.GoalZoneScoreScale:
                return goalZoneScoreScale;
            
            case ModifyDataType.TimeMoneyScale:
                return timeMoneyScale;
            case ModifyDataType.AbilityScale:
                return abilityScale;
            case ModifyDataType.GoodsPriceScale:
                return goodsPriceScale;

            case ModifyDataType.SkillReplaceCreatePropobility:
                return skillReplaceCreatePropobility;
            case ModifyDataType.SkillProtectionCreatePropobility:
                return skillProtectionCreatePropobility;
            case ModifyDataType.ExplosionProtectAlways:
                return explosionProtectAlways;
            case ModifyDataType.AccScoreDuration:
                return accScoreDuration;
            case ModifyDataType.AccCoinDuration:
                return accCoinDuration;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Writes by key. ScoreScale and GoldScale go through their properties and SetProperty, while
    /// the rest are direct field writes. Types without a case, including None, are ignored.
    /// </summary>
    public void SetFloatParameter(float value, ModifyDataType type)
    {
        switch (type)
        {
            case ModifyDataType.ScoreScale:
                ScoreScale = value;
                break;

            case ModifyDataType.GoldScale:
                GoldScale = value;
                break;
            case ModifyDataType.ExtraGameTime:
                extraGameTime = value;
                break;
            
            
            case ModifyDataType.ExtraStartPointTime:
                extraStartPointTime = value;
                break;
            case ModifyDataType.BeginRecycleCount:
                beginRecycleCount = value;
                break;
            case ModifyDataType.ProtectTileBombTimes:
                protectTileBombTimes = value;
                break;
            case ModifyDataType.ExtraDownTimeScale:
                extraDownTimeScale = value;
                break;
            case ModifyDataType.ExtraTileBombTime:
                extraTileBombTime = value;
                break;
            case ModifyDataType.BombCreatePropobility:
                bombCreatePropobility = value;
                break;
            case ModifyDataType.AlmightyCreatePropobility:
                almightyCreatePropobility = value;
                break;
            case ModifyDataType.AccComboScore:
                accComboScore = value;
                break;
            case ModifyDataType.AccComboCoin:
                accComboCoin = value;
                break;
            case ModifyDataType.DestroyTileScore:
                destroyTileScore = value;
                break;
            case ModifyDataType.DestroyTileCoin:
                destroyTileCoin = value;
                break;
            case ModifyDataType.ClickTileScore:
                clickTileScore = value;
                break;
            case ModifyDataType.ReplaceCreateTime:
                replaceCreateTime = value;
                break;
            case ModifyDataType.ProtectionCreateCount:
                protectionCreateCount = value;
                break;
            case ModifyDataType.DangerScore:
                dangerScore = value;
                break;
            case ModifyDataType.GoalZoneScoreScale:
                goalZoneScoreScale = value;
                break;
            
            case ModifyDataType.TimeMoneyScale:
                timeMoneyScale = value;
                break;
            case ModifyDataType.AbilityScale:
                abilityScale = value;
                break;
            case ModifyDataType.GoodsPriceScale:
                goodsPriceScale = value;
                break;

            case ModifyDataType.SkillReplaceCreatePropobility:
                skillReplaceCreatePropobility = value;
                break;
            case ModifyDataType.SkillProtectionCreatePropobility:
                skillProtectionCreatePropobility = value;
                break;
            case ModifyDataType.ExplosionProtectAlways:
                explosionProtectAlways = value;
                break;
            case ModifyDataType.AccScoreDuration:
                accScoreDuration = value;
                break;
            case ModifyDataType.AccCoinDuration:
                accCoinDuration = value;
                break;
        }
    }

    /// <summary>
    /// Copies every float tuning value from target into this instance while keeping this object's
    /// identity, so anything bound to it stays attached. inGamePlay and BindName are not copied.
    /// Refresh uses this to restore the baseline in place instead of replacing
    /// GlobalManager.dataSource.
    /// </summary>
    public void CopyClone(GameDataSourceModel target)
    {
        this.ScoreScale = target.ScoreScale;
        this.GoldScale = target.GoldScale;
        this.extraGameTime = target.extraGameTime;
        this.extraStartPointTime = target.extraStartPointTime;
        this.beginRecycleCount = target.beginRecycleCount;
        this.protectTileBombTimes = target.protectTileBombTimes;
        this.extraDownTimeScale = target.extraDownTimeScale;
        this.extraTileBombTime = target.extraTileBombTime;
        this.bombCreatePropobility = target.bombCreatePropobility;
        this.almightyCreatePropobility = target.almightyCreatePropobility;
        this.accComboScore = target.accComboScore;
        this.accComboCoin = target.accComboCoin;
        this.destroyTileScore = target.destroyTileScore;
        this.destroyTileCoin = target.destroyTileCoin;
        this.clickTileScore = target.clickTileScore;
        this.replaceCreateTime = target.replaceCreateTime;
        this.protectionCreateCount = target.protectionCreateCount;
        this.dangerScore = target.dangerScore;
        this.goalZoneScoreScale = target.goalZoneScoreScale;
        this.timeMoneyScale = target.timeMoneyScale;
        this.abilityScale = target.abilityScale;
        this.goodsPriceScale = target.goodsPriceScale;
        this.skillReplaceCreatePropobility = target.skillReplaceCreatePropobility;
        this.skillProtectionCreatePropobility = target.skillProtectionCreatePropobility;
        this.explosionProtectAlways = target.explosionProtectAlways;
        this.accScoreDuration = target.accScoreDuration;
        this.accCoinDuration = target.accCoinDuration;
    }
    #endregion

    /// <summary>
    /// Prints C# source to the console for the ModifyDataType enum and the three switch-based
    /// members above, built by reflection over this type's instance fields. Only float fields are
    /// used, so inGamePlay and BindName are skipped. Each enum entry is the field name with its
    /// first letter upper-cased. For a private field such as scoreScale, that upper-cased name is
    /// also used in the generated code, which is its property ScoreScale; public fields are
    /// addressed by their own name.
    /// </summary>
    private static void OutputTypeField()
    {
        var modelType = typeof(GameDataSourceModel);
        StringBuilder sb     = new StringBuilder();
        var           fields = modelType.GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);

        sb.AppendLine("[IgnoreEnumValidation]");
        sb.AppendLine("public enum ModifyDataType");
        sb.AppendLine("{");
        // None is emitted first so it takes the enum's zero value; the generated switches have no
        // case for it and fall through to default.
        sb.AppendLine("\tNone,");
        foreach (var f in fields)
        {
            if (f.FieldType == typeof(float))
            {
                var name = char.ToUpper(f.Name[0]) + f.Name.Substring(1);
                sb.AppendLine($"\t{name},");
            }
        }

        sb.AppendLine("}");
        sb.AppendLine();
        sb.AppendLine("\t#region GameDataSource Getter and Setter");
        sb.AppendLine("\tpublic float GetFloatParameter(ModifyDataType type)");
        sb.AppendLine("\t{");
        sb.AppendLine("\t\tswitch (type)");
        sb.AppendLine("\t\t{");
        foreach (var f in fields)
        {
            if (f.FieldType == typeof(float))
            {
                var name = char.ToUpper(f.Name[0]) + f.Name.Substring(1);
                if (f.IsPrivate)
                    sb.AppendLine($"\t\t\tcase ModifyDataType.{name}:\n" +
                                  $"\t\t\t\treturn {name};\n");
                else
                    sb.AppendLine($"\t\t\tcase ModifyDataType.{name}:\n" +
                                  $"\t\t\t\treturn {f.Name};\n");
            }
        }

        sb.AppendLine("\t\t\tdefault:\n" +
                      "\t\t\t\treturn 0;\n");
        sb.AppendLine("\t\t}");
        sb.AppendLine("\t}");
        sb.AppendLine();
        sb.AppendLine("\tpublic void SetFloatParameter(float value, ModifyDataType type)");
        sb.AppendLine("\t{");
        sb.AppendLine("\t\tswitch (type)");
        sb.AppendLine("\t\t{");
        foreach (var f in fields)
        {
            if (f.FieldType == typeof(float))
            {
                var name = char.ToUpper(f.Name[0]) + f.Name.Substring(1);
                if (f.IsPrivate)
                    sb.AppendLine($"\t\t\tcase ModifyDataType.{name}:\n" +
                                  $"{name} = value;\n" +
                                  $"\t\t\t\tbreak;\n");
                else
                    sb.AppendLine($"\t\t\tcase ModifyDataType.{name}:\n" +
                                  $"{f.Name} = value;\n" +
                                  $"\t\t\t\tbreak;\n");
            }
        }

        sb.AppendLine("\t\t\tdefault:\n" +
                      "\t\t\t\tbreak;\n");
        sb.AppendLine("\t\t}");
        sb.AppendLine("\t}");
        sb.AppendLine("#endregion");
        sb.AppendLine();
        
        
        sb.AppendLine($"\tpublic void CopyClone(GameDataSourceModel target)");
        sb.AppendLine($"\t{{");
        foreach (var f in fields)
        {
            if (f.FieldType == typeof(float))
            {
                var name = char.ToUpper(f.Name[0]) + f.Name.Substring(1);
                if (f.IsPrivate)
                    sb.AppendLine($"\t\tthis.{name} = target.{name};");
                else
                    sb.AppendLine($"\t\tthis.{f.Name} = target.{f.Name};");
            }
        }
        sb.AppendLine("\t}");
        
        Console.Write(sb);
    }


    /// <summary>
    /// Prints an AudioName enum that lists the audio files found under a path relative to the
    /// process working directory.
    /// </summary>
    private static void OutputAudioEnum()
    {
        var filePath = $"../../../Assets/Audio";
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("public enum AudioName");
        sb.AppendLine("{");
        OutputAudioEnum(sb, filePath);
        sb.AppendLine("}\r\n");
        Console.Write(sb);
    }

    /// <summary>
    /// Collects .mp3 and .wav files from the top level of path only, since Directory.GetFiles
    /// without a search option does not descend into subfolders. It sorts the full paths and
    /// appends one enum entry per file name without its extension; the sort keeps the entry order
    /// the same between runs.
    /// </summary>
    private static void OutputAudioEnum(StringBuilder sb, string path)
    {
        List<string> files    = new List<string>();
        var          patterns = new string[] {"*.mp3", "*.wav"};
        foreach (var pattern in patterns)
        {
            files.AddRange(Directory.GetFiles(path, pattern));
        }

        files.Sort();

        for (int i = 0, imax = files.Count; i < imax; i++)
        {
            var fileName = Path.GetFileNameWithoutExtension(files[i]);
            sb.AppendLine($"\t{fileName},");
        }
    }
}

/// <summary>
/// A concrete, non-generic subclass of UnityEvent&lt;bool&gt;, giving bool-carrying events a named
/// type to declare and subscribe to.
/// </summary>
public class BooleanEvent : UnityEvent<bool>
{

}


/// <summary>
/// Owns the live GameDataSourceModel and the list of active IDataModifier effects, and survives
/// scene loads.
/// </summary>
public class GlobalManager : MonoBehaviour
{
    public ScreenManagerEx.StateMemento StateMementtoSave = new ScreenManagerEx.StateMemento();

    internal string nextSceneName = string.Empty;

    public bool isPopDailyReward = false;
    public bool loadBannerAd     = false;

    /// <summary>
    /// The live tuning values read by gameplay. Awake replaces any value assigned beforehand, and
    /// Refresh rewrites this object in place rather than replacing it.
    /// </summary>
    public GameDataSourceModel dataSource;
    public LevelData           levelData;
    public string              endlessLevelID;
    
    /// <summary>
    /// Active effects, applied in the order they were added. The list is created in Awake, so
    /// AddModifier and RemoveModifier need Awake to have run first.
    /// </summary>
    private List<IDataModifier> modifierList;
    
    /// <summary>
    /// Baseline snapshot taken in Awake from a freshly created model. SaveData runs only there, so
    /// Refresh always restores a new model's values, every float 0, before modifiers apply.
    /// </summary>
    private GameDataSourceModel clonedDataSource;

    [Serializable]
    public class LevelData
    {
        public bool isNeedOpen;
        public bool isSuccess;
        public int  lastLevelID = -1;

    }

    #region 全局管理器实例

    private static GlobalManager instance;

 
    /// <summary>
    /// Returns the cached instance, else one already present in the scene, else creates a new
    /// GameObject with the component. Only the creating path calls Init, so a GlobalManager found
    /// in the scene does not get levelData or the PlayerCharacter, GameStateManager and BagManager
    /// instances from this getter. AddComponent runs Awake immediately, before Init.
    /// </summary>
    public static GlobalManager Instance
    {
        get
        {
            if (instance != null)
            {
                return instance;
            }
            instance = FindObjectOfType<GlobalManager>();
            if (instance == null)
            {
                instance = new GameObject("GlobalManager").AddComponent<GlobalManager>();
                instance.Init();
            }
            return instance;
        }
    }

    /// <summary>
    /// Runs as soon as the component is added, so when Instance creates the object, modifierList,
    /// dataSource and the baseline already exist before Init runs.
    /// </summary>
    private void Awake()
    {
        Application.targetFrameRate = 60;
        // Keeps the manager, its modifiers and its tuning values alive across scene changes.
        DontDestroyOnLoad(gameObject);
        modifierList = new List<IDataModifier>();
        dataSource = new GameDataSourceModel();
        // Must follow creating dataSource. Refresh passes clonedDataSource to CopyClone, which
        // reads its fields and so needs it non-null.
        SaveData();
    }
    
    /// <summary>
    /// Dropping the cached reference makes the next Instance access search or create again, instead
    /// of returning a disabled component.
    /// </summary>
    private void OnDisable()
    {
        instance = null;
    }

    /// <summary>
    /// Creates level data and the other managers; called only from Instance right after it creates
    /// the object.
    /// </summary>
    private void Init()
    {
        levelData = new LevelData();

        PlayerCharacter.Instance.CreateInstance();
        GameStateManager.Instance.CreateInstance();
        BagManager.Instance.CreateInstance();
    }

    /// <summary>
    /// Clears the same three managers that Init creates, in the same order.
    /// </summary>
    private void Cleaner()
    {
        PlayerCharacter.Instance.ClearInstance();
        GameStateManager.Instance.ClearInstance();
        BagManager.Instance.ClearInstance();
    }

    #endregion

    /// <summary>
    /// Resets the live model to the baseline in place and marks gameplay as not in progress, so
    /// every Refresh also clears inGamePlay.
    /// </summary>
    private void LoadData()
    {
        dataSource.inGamePlay = false;
        dataSource.CopyClone(clonedDataSource);
        
    }

    private void SaveData()
    {
        clonedDataSource = dataSource.Clone();
    }

    /// <summary>
    /// A modifier already in the list is not added twice, but Refresh still runs, so adding it
    /// again reapplies all effects without stacking that one.
    /// </summary>
    public void AddModifier(IDataModifier modifier)
    {
        if(!modifierList.Contains(modifier))
            modifierList.Add(modifier);
        
        Refresh();
    }

    /// <summary>
    /// Removing a modifier that is not in the list changes nothing; Refresh runs either way and
    /// rebuilds the values from the remaining modifiers.
    /// </summary>
    public void RemoveModifier(IDataModifier modifier)
    {
        if(modifierList.Contains(modifier))
            modifierList.Remove(modifier);
        
        Refresh();
    }
    
    /// <summary>
    /// Rebuilds the tuning values from scratch: it restores the baseline, then lets each modifier
    /// change dataSource in list order. Because each pass starts from the baseline, an effect that
    /// adds 5 to extraGameTime gives 5 after any number of refreshes, not 10 or 15. Order still
    /// matters when an additive and a multiplicative effect touch the same value.
    /// </summary>
    public void Refresh()
    {
        LoadData();
        foreach (var modifier in modifierList )
        {
            modifier.Modify(dataSource);
        }
        
    }
}

/// <summary>
/// Screen and dialog names used as string keys. Some constant names end in MessageBox while their
/// values end in Messagebox, so use the constants rather than retyping the names.
/// </summary>
public class MainMenuStateName
{
    //页面
    public const string MainMenuPanel   = "MainMenuPanel";
    public const string LevelPanel      = "LevelPanel";
    public const string AvatarPanel = "AvatarPanel";
    public const string RevivePanel       = "RevivePanel";
    public const string StatisticsPanel = "StatisticsPanel";
    public const string InGamePanel     = "InGamePanel";
    public const string EmptyPanel = "EmptyPanel";
    public const string PropShowPanel = "PropShowPanel";
    //对话框
    public const string SettingMessagebox    = "SettingMessagebox";
    public const string MaskMessageBox       = "MaskMessagebox";
    public const string LevelBeginMessagebox = "LevelBeginMessagebox";
    public const string ShopMessagebox       = "ShopMessagebox";
    public const string PreviewMessagebox    = "PreviewMessagebox";
    public const string GachaboxMessagebox   = "GachaboxMessagebox";
    public const string ExitMessagebox       = "ExitMessagebox";
    public const string AdsGachaboxMessagebox       = "AdsGachaboxMessagebox";
    public const string DailyRewardMessageBox = "DailyRewardMessagebox";
    public const string DailyMissionMessageBox = "DailyMissionMessagebox";
    public const string LadderRewardMessagebox = "LadderRewardMessagebox";
    public const string LadderMessagebox = "LadderMessagebox";
    public const string BookMessagebox= "BookMessagebox";
    public const string ClueMessagebox= "ClueMessagebox";
    public const string HelpMessagebox = "HelpMessagebox";
    public const string MenuMessagebox = "MenuMessagebox";
    public const string FullMessagebox = "FullMessagebox";
    public const string ItemMessagebox = "ItemMessagebox";
    public const string MaskBox = "MaskBox";
    public const string QuitMessagebox = "QuitMessagebox";
}
