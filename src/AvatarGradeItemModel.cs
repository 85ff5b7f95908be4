/*
 * Bindable view model for one character grade. The grade's name and background come from
 * CharacterGradeItemData looked up through GameDataSet, defaulting to grade A until SetGradeLevel
 * picks another. It also holds a collected-amount label and the list of avatar items shown under
 * the grade.
 */
using Gravity.DataBinding;
using Gravity.DontDance;
using UnityEngine;

public class AvatarGradeItemModel : BindableObject {

    private CharacterGradeItemData nestData;

    public string GradeName {
        get { return nestData.ItemName; }
    }

    public string GradeBgName {
        get { return nestData.ItemBgName; }
    }

    private string collectAmount;
    public string CollectAmount {
        get {
            return collectAmount;
        }
        set {
            SetProperty(ref collectAmount, value, "CollectAmount");
        }
    }

    private ObservableList<AvatarItemModel> avatarItemList;
    public ObservableList<AvatarItemModel> AvatarItemList {
        get {
            return avatarItemList;
        }
        set {
            SetProperty(ref avatarItemList, value, "AvatarItemList");
        }
    }

    public AvatarGradeItemModel() {
        nestData = GameDataSet.Instance.GetCharacterGradeItemData(CharacterGrade.A);
        avatarItemList = new ObservableList<AvatarItemModel>();
    }

    /// <summary>
    /// Swaps the data that GradeName and GradeBgName read, without raising a change notification.
    /// </summary>
    public void SetGradeLevel(CharacterGrade grade) {
        nestData = GameDataSet.Instance.GetCharacterGradeItemData(grade);
    }


}
