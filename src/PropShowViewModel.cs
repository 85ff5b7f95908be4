/*
 * Gallery screen view model. Awake takes the item and page lists from BagManager and gives each
 * item a click command. Start registers binding and the PropShow state events, and OnDestroy
 * removes them. Clicking an unlocked item opens the book message box with its name, description
 * and icon. A first click also marks the item selected and deselects the previous one, with the
 * selection tracked by itemID in selectId, where 0 means none. Leaving the screen clears the
 * selection.
 */
using UnityEngine;
using UnityEngine.UI;
using Gravity.DataBinding;
using Gravity.DataBinding.NetGUI;

public class PropShowViewModel : BindableMonoBehaviour
{
    private const string BindingName = "PropShowViewModel";

    private ObservableList<PropItemModel> propItemList;
    private ObservableList<PropPageModel> propPageList;

    //当前选中的选项ID
    public int selectId = 0;

    public ObservableList<PropItemModel> PropItemList
    {
        get { return propItemList; }
    }

    public ObservableList<PropPageModel> PropPageList
    {
        get { return propPageList; }
    }

    public ICommand CloseCommand
    {
        get;
        private set;
    }

    void Awake()
    {
        // Loading in Awake ensures the lists and click commands exist before Start adds the
        // binding source.
        LoadData();
    }

    void Start()
    {
        BindUtility.AddSource(this, PropShowViewModel.BindingName);
        CloseCommand = new RelayCommand(OnCloseCurrentPanel);


        ScreenStates.RegisterStateEvent("PropShow", OnEnterPanel, OnExitPanel);
    }

    void OnDestroy()
    {
        BindUtility.RemoveSource(this);

        ScreenStates.UnregisterStateEvent("PropShow", OnEnterPanel, OnExitPanel);
    }

    void OnEnterPanel()
    {
        OnEnterShowProp();
    }

    void OnExitPanel()
    {
        OnExitShowProp();
    }

    void OnCloseCurrentPanel()
    {
        PlayAudio("Button");
        ScreenManagerEx.Instance.PopState();

    }

    void LoadData()
    {
        propItemList = BagManager.Instance.PropItemModelList;
        propPageList = BagManager.Instance.PropPageModelList;
        foreach (var item in propItemList)
        {

            item.ClickCommand = new RelayCommand(
                () =>
                {
                    OnClickPropModel(item);
                }
                );
        }
    }


    void OnEnterShowProp()
    {
        
    }

    void OnExitShowProp()
    {
        if (selectId != 0)
        {
            // The dictionary is looked up by itemID, the same key that OnClickPropModel stores in
            // selectId.
            BagManager.Instance.PropItemModelDic[selectId].IsSelected = false;
            selectId = 0;
        }
    }

    void OnClickPropModel(PropItemModel propItemModel)
    {

        // Locked items ignore clicks and play no sound.
        if (!propItemModel.IsUnlock)
        {
            return;
        }

        // 关键ID有变化时，显示该ID的描述
        if (!propItemModel.IsSelected)
        {
            PlayAudio("Button");
            propItemModel.IsSelected = true;

            // Example: with selectId 4, clicking unselected item 9 selects item 9, deselects item
            // 4 and sets selectId to 9.
            if (selectId != 0)
            {
                BagManager.Instance.PropItemModelDic[selectId].IsSelected = false;
            }

            selectId = propItemModel.NestItemData.itemID;
            // Replace turns each literal backslash-n sequence in the stored description into a
            // real line break. The result callback does nothing.
            MessageBoxManager.MessageBoxArgs itemFilpMessageBoxArgs = new MessageBoxManager.MessageBoxArgs
            {
                iconObjectName = propItemModel.NestItemData.chineseName,
                iconObjectDesc = propItemModel.NestItemData.description.Replace("\\n", "\n"),
                iconName = propItemModel.IconName,
                resultCallback = (r) =>
                {
                }
            }; 
                
            MessageBoxManager.Instance.Open("BookMessagebox", itemFilpMessageBoxArgs);
            
        }
        else
        {
            // Clicking the already selected item only reopens the box; the selection stays
            // unchanged.
            PlayAudio("Button");
            MessageBoxManager.MessageBoxArgs itemFilpMessageBoxArgs = new MessageBoxManager.MessageBoxArgs
            {
                iconObjectName = propItemModel.NestItemData.chineseName,
                iconObjectDesc = propItemModel.NestItemData.description.Replace("\\n", "\n"),
                iconName = propItemModel.IconName,
                resultCallback = (r) =>
                {
                }
            };

            MessageBoxManager.Instance.Open("BookMessagebox", itemFilpMessageBoxArgs);
        }

    }

    void PlayAudio(string name)
    {
        GameAudioManager.SingleAudio(name);
    }
    
}
