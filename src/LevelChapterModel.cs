/*
 * Holds one level chapter's display data, its list of level item models and the player's chapter
 * state, and keeps the finished-over-total text in step with that state through SetStateMsg's
 * subscription.
 */
using Gravity.DataBinding;
using Gravity.DontDance;

public class LevelChapterModel : BindableObject
{
    LevelChapterData nestLevelChapterData;

    /// <summary>
    /// An empty state until SetStateMsg supplies the player's one.
    /// </summary>
    LevelChapterState nestState;

    internal int finishLevelAmount;

    public string ChapterName
    {
        get
        {
            return nestLevelChapterData.ChapterName;
        }
    }

    public string ChapterTitleBg
    {
        get
        {
            return nestLevelChapterData.ChapterBg;
        }
    }

    /// <summary>
    /// The numerator comes from the state and the denominator is the number of level models in the
    /// list; 3 finished with 8 items gives 3/8.
    /// </summary>
    public string ChapterFinishStatus
    {
        get
        {
            return string.Format("{0}/{1}", nestState.FinishLevelAmount, levelItemList.Count);
        }
    }
    /// <summary>
    /// Created empty; the constructor adds no items.
    /// </summary>
    private ObservableList<LevelItemModel> levelItemList;

    public ObservableList<LevelItemModel> LevelItemList
    {
        get { return levelItemList; }
    }

    public LevelChapterModel(LevelChapterData levelChapterData)
    {
        nestLevelChapterData = levelChapterData;
        nestState = new LevelChapterState();
        levelItemList = new ObservableList<LevelItemModel>();
    }

    /// <summary>
    /// Subscribes to the new state so FinishLevelAmount changes refresh ChapterFinishStatus.
    /// </summary>
    public void SetStateMsg(LevelChapterState state)
    {
        nestState = state;
        nestState.PropertyChanged += OnStatePropertyChanged;
    }

    void OnStatePropertyChanged(object sender, string propertyName)
    {
        if (propertyName == "FinishLevelAmount")
        {
            NotifyPropertyChanged("ChapterFinishStatus");
        }
    }
}
