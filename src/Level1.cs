using DG.Tweening;
using UnityEngine;

public class Level1 : LevelFrame
{
    [Space(15)]
    public GameObject bamboo;
    public GameObject xiaoMing1;

    protected override void OnAwake()
    {
        base.OnAwake();

        currentLevel = 1;

        ToolHelper.DelayCallBack(() =>
        {
            PopHelp();
        }, 1f);
    }

    public override void ClickInteract(GameObject obj)
    {
        base.ClickInteract(obj);

        string itemName = obj.name;
        if (itemName == bamboo.name && !ItemManager.Instance.IsGridsFull())
        {
            bamboo.SetActive(false);
            PopItemMessageBox(itemName);
            AddStep();
        }
    }

    public override void ItemInteract(GameObject item, GameObject obj)
    {
        string name = item.name;
        name = name.Substring(0, name.Length - 4);
        string objName = obj.name;

        Item itemScript = item.GetComponent<Item>();

        if (name == bamboo.name && objName == loudspeaker.name && currentStep == 1)
        {
            itemScript.IsDeath = true;
            AddStep();
            ToolHelper.DelayCallBack(() =>
            {
                loudspeaker.GetComponent<ActionTrigger>().TriggerAction();
            }, 1.9f);

            StartCoroutine(ActionOfXM(0.5f, xiaoMing1, "CloseSound"));
            CloseSound(1f);
            PlaySound("Turnoff", 1f);
        }
    }
    
    void PopHelp()
    {
        if (GameController.Instance.IsEnd())
        {
            return;
        }
        MessageBoxManager.MessageBoxArgs args = new MessageBoxManager.MessageBoxArgs();
        MessageBoxManager.Instance.Open("HelpMessagebox", args);
        HelpBoxViewModel.Instance.Init();
    }
}
