/*
 * Presents one level in a chapter, joining static LevelData with the player's LevelState. The
 * unlock state is exposed both as the enum and as its integer value for bindings, and UnlockState
 * changes are relayed for both properties.
 */
using Gravity.DataBinding;
using Gravity.DontDance;

public class LevelItemModel : BindableObject
{
    LevelState nestLevelStateMsg;

    LevelData nestLevelData;

    public LevelData NestLevelData
    {
        get { return nestLevelData; }
    }

    public int LevelID
    {
        get { return nestLevelData.LevelID; }
    }

    public int LevelIndex
    {
        get { return nestLevelData.LevelChapterIndex; }
    }

    public int ChapterID
    {
        get { return nestLevelData.ChapterID; }
    }

    public string AssetName
    {
        get { return nestLevelData.AssetName; }
    }

    public LevelUnlockState ItemUnlockState
    {
        get { return nestLevelStateMsg.UnlockState; }
    }

    public int LevelItemState
    {
        get { return (int)nestLevelStateMsg.UnlockState; }
    }

    /// <summary>
    /// True for odd LevelIDs: 7 gives true and 8 gives false.
    /// </summary>
    public bool IsWhiteBg
    {
        get { return LevelID % 2 > 0; }
    }
    int clickCount = 0;

    public int ClickCount
    {
        get { return clickCount; }
        set { this.SetProperty(ref clickCount, value, "ClickCount"); }
    }
    ICommand selectCommand;

    public ICommand SelectCommand
    {
        get { return selectCommand; }
        set { this.SetProperty(ref selectCommand, value, "SelectCommand"); }
    }

    public LevelItemModel(LevelData levelData)
    {
        // A default LevelState keeps UnlockState readable before SetStateMsg is called.
        nestLevelStateMsg = new LevelState();
        nestLevelData = levelData;
    }

    /// <summary>
    /// A null state is ignored and the current one kept; otherwise its UnlockState changes are
    /// followed from now on.
    /// </summary>
    public void SetStateMsg(LevelState state)
    {
        if (state == null) return;
        nestLevelStateMsg = state;
        nestLevelStateMsg.PropertyChanged += nestLevelStateMsg_PropertyChanged;
    }

    void nestLevelStateMsg_PropertyChanged(object sender, string propertyName)
    {
        if (propertyName == "UnlockState")
        {
            NotifyPropertyChanged("ItemUnlockState");
            NotifyPropertyChanged("LevelItemState");
        }
    }
}
