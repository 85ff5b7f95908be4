/*
 * Scene singleton that holds the on-screen toast messages as a bindable list, registered under the
 * name "ToastController". Show appends a ToastItemModel with the configured duration. Update
 * counts each toast's timer down by frame time and removes the toasts whose timer has gone below
 * zero.
 */
using DG.Tweening;
using Gravity.DataBinding;
using UnityEngine;
using System.Collections.Generic;

public class ToastController : BindableMonoBehaviour
{
	#region Field
	private const string BindingName = "ToastController";
	public float duration = 2.0f;

	private ObservableList<ToastItemModel> itemList;
	private List<ToastItemModel> pendingItemList;

	private static ToastController instance;
	#endregion

	#region Property

	public ObservableList<ToastItemModel> ItemList {
		get { return itemList; }
		set { SetProperty(ref itemList, value, "ItemList"); }
	}

	public static ToastController Instance {
		get
		{
			// Falls back to a scene search when Awake has not run yet or the instance was cleared;
			// if none is found it logs a message and returns null.
			if (!instance)
			{
				instance = FindObjectOfType(typeof(ToastController)) as ToastController;
				if (!instance)
				{
					Debug.Log("Can not find ToastController instance");
				}
			}
			return instance;
		}
	}
	#endregion

	#region Unity
	void Awake() {
		itemList = new ObservableList<ToastItemModel>();
		pendingItemList = new List<ToastItemModel>();

		instance = this;
	}

	void OnDestroy() {
		BindUtility.RemoveSource(this);
		itemList.Clear();
		itemList = null;
		pendingItemList.Clear();
		pendingItemList = null;

		instance = null;
	}

	void Start() {
		BindUtility.AddSource(this, BindingName);
	}

	void Update() {
		for (int i = 0; i < itemList.Count; ++i) {
			ToastItemModel model = itemList[i];
			model.timer -= Time.deltaTime;
			if (model.timer < 0) {
				// Expired toasts are removed after the loop, because removing inside this index
				// loop would skip the next entry.
				pendingItemList.Add(model);
			}
		}
		for (int i = 0; i < pendingItemList.Count; ++i) {
			ToastItemModel model = pendingItemList[i];
			itemList.Remove(model);
		}
		if (pendingItemList.Count > 0) {
			pendingItemList.Clear();
		}
	}
	#endregion
	#region Function
	public void Show(string text) {
		if (string.IsNullOrEmpty(text)) {
			return;
		}
		// Zero and negative durations are rejected, so every queued toast starts with a positive
		// timer.
		if (Mathf.Approximately(0, duration)) {
			return;
		}
		if (duration < 0) {
			return;
		}
		ToastItemModel model = new ToastItemModel(text, duration);
		itemList.Add(model);
	}
	#endregion
}
