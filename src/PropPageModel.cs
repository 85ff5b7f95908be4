/*
 * Bindable gallery page; the constructor creates an empty list, so PropItemModelList is never
 * null.
 */
using Gravity.DataBinding;
using UnityEngine;

public class PropPageModel : BindableObject
{
    private ObservableList<PropItemModel> propItemModelList;

    public ObservableList<PropItemModel> PropItemModelList { get { return propItemModelList; } }

    public PropPageModel()
    {
        propItemModelList = new ObservableList<PropItemModel>();
    }
}
