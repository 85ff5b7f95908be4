/*
 * Binding model for one level button: its id as text, its unlock state, a selection flag and a
 * click command, with change notices so the bound view updates.
 */
using Gravity.DataBinding;
using Gravity.DontDance;

public class LevelNodeModel : BindableObject
{
    private string levelId;
    private int index;
    private LevelUnlockState curLevelUnlockState;
    private bool isSelected = false;

    //关卡代号
    public string LevelId 
    {
        get
        {
            return levelId;
        }
        set
        {
            SetProperty(ref this.levelId, value, "LevelId");
        }
    }

    /// <summary>
    /// Parses the stored id on each read; the int constructor keeps it numeric, but a non-numeric
    /// LevelId set later would make int.Parse throw.
    /// </summary>
    public int Index
    {
        get
        {
            return int.Parse(levelId);
        }
    }
    
    //当前关卡解锁状态
    public LevelUnlockState CurLevelUnlockState
    {
        get
        {
            return curLevelUnlockState;
        }
        set
        {
            SetProperty(ref curLevelUnlockState, value, "CurLevelUnlockState");
        }
    }

    //点击事件
    public ICommand ClickCommand { get; set; }

    public LevelNodeModel(int id)
    {
        levelId = id.ToString();
    }


    public bool IsSelected
    {
        get
        {
            return isSelected;
        }
        set
        {
            SetProperty(ref isSelected, value, "IsSelected");
        }
    }




    //设置状态信息
    public void SetStateMsg(LevelUnlockState levelUnlockState)
    {
        // Writes the field directly and then raises the CurLevelUnlockState notice itself, so
        // bindings are told even when the state is unchanged.
        curLevelUnlockState = levelUnlockState;
        NotifyPropertyChanged("CurLevelUnlockState");
    }
}
