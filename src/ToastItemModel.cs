/*
 * Bindable data for one toast line. ToastController lowers the internal timer each frame and
 * removes the item once the timer goes below zero. The constructor writes the fields directly and
 * raises no notifications.
 */
using Gravity.DataBinding;

public class ToastItemModel : BindableObject
{
	#region Field
	private string itemText;
	private string itemIcon;

	internal float timer;
	#endregion

	#region Property
	public string ItemText {
		get { return itemText; }
		set { SetProperty(ref itemText, value, "ItemText"); }
	}

	public string ItemIcon {
		get { return itemIcon; }
		set { SetProperty(ref itemIcon, value, "ItemIcon"); }
	}
	#endregion

	#region Constructor
	public ToastItemModel(string text, float duration) {
		timer = duration;
		itemText = text;
	}
	#endregion
}
