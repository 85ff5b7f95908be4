/*
 * Bindable gallery item that pairs fixed ItemData with a CollectItem state. It starts with a
 * placeholder state whose ItemID is -1, so it reads as locked until SetStateMsg supplies a state
 * whose ItemID matches the data's itemID.
 */
using UnityEngine;
using Gravity.DataBinding;
using Gravity.DontDance;

public class PropItemModel : BindableObject {

    //data
    private ItemData nestItemData;

    //state
    private CollectItem nestItemState;
    private bool isUnlock;


    private bool isSelected;

    //protect
    public ItemData NestItemData { get { return nestItemData; } }
    public CollectItem NestItemState { get { return nestItemState; } }

    public string IconName { get { return nestItemData.iconName; } }

    /// <summary>
    /// Example: data itemID 5 with the placeholder state (-1) gives false; after a state with
    /// ItemID 5 arrives, it gives true.
    /// </summary>
    public bool IsUnlock { get { return nestItemState.ItemID == nestItemData.itemID; } }

    public ICommand ClickCommand
    {
        set;
        get;
    }

    public bool IsSelected
    {
        get { return isSelected; }
        set
        {
            SetProperty(ref isSelected, value);
        }
    }

    public void SetStateMsg(CollectItem msg)
    {
        // A null message is ignored and the previous state is kept.
        if(msg == null)
        {
            return;
        }

        nestItemState = msg;

        // Notifies every property, because IsUnlock and other bound values are derived from the
        // new state.
        NotifyAllPropertiesChanged();
    }

    public PropItemModel(ItemData itemData)
    {
        nestItemData = itemData;
        nestItemState = new CollectItem();
        nestItemState.ItemID = -1;
    }
};
