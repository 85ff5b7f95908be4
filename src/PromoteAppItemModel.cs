/*
 * Wraps one promoted-app entry, exposes its icon value for binding, and reports clicks and
 * showings of the app to WBServiceProvider by the entry's id.
 */
using Gravity.DataBinding;
using Gravity.Platform.Android;

public class PromoteAppItemModel : BindableObject
{
    AppInfo nestAppInfo;
    ICommand selectedCommand;

    /// <summary>
    /// Returns the entry's icon field.
    /// </summary>
    public string UrlString
    {
        get { return nestAppInfo.icon; }
    }
    public ICommand SelectedCommand
    {
        get { return selectedCommand; }
        set { this.SetProperty(ref selectedCommand, value, "SelectedCommand"); }
    }

    public PromoteAppItemModel(AppInfo info)
    {
        nestAppInfo = info;
        selectedCommand = new RelayCommand(ClickTargetApp);
    }

    void ClickTargetApp()
    {
        WBServiceProvider.Instance.ClickPromoteApp(nestAppInfo.id);
    }

    /// <summary>
    /// Reports that the entry was shown, separately from the click reported through
    /// SelectedCommand.
    /// </summary>
    public void ShowTargetApp()
    {
        WBServiceProvider.Instance.ShowPromoteApp(nestAppInfo.id);
    }
}
