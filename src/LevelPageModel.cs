/*
 * Binding model for one page of the level grid; it holds an observable list of level nodes that is
 * created empty and never replaced.
 */
using Gravity.DataBinding;

public class LevelPageModel : BindableObject
{
    private ObservableList<LevelNodeModel> levelNodeList;

    public ObservableList<LevelNodeModel> LevelNodeList
    {
        get
        {
            return levelNodeList;
        }
    }

    public LevelPageModel()
    {
        levelNodeList = new ObservableList<LevelNodeModel>();
    }
}
