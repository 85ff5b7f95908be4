/*
 * Sets up level 1: clicking the bamboo takes it as an item, and using that item on the loudspeaker
 * at step 1 advances the level and schedules the loudspeaker's ActionTrigger.
 */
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

        // The help box opens after a 1f delay through ToolHelper.DelayCallBack; PopHelp skips it
        // if the game has already ended by then.
        ToolHelper.DelayCallBack(() =>
        {
            PopHelp();
        }, 1f);
    }

    public override void ClickInteract(GameObject obj)
    {
        base.ClickInteract(obj);

        string objName = obj.name;
        // The bamboo is hidden and counted as a step only while ItemManager reports the grids not
        // full.
        if (objName == bamboo.name && !ItemManager.Instance.IsGridsFull())
        {
            bamboo.SetActive(false);
            PopItemMessageBox(objName);
            AddStep();
        }
    }

    public override void ItemInteract(GameObject item, GameObject obj)
    {
        string itemName = item.name;
        // Stripping the suffix, as Item.Init does, lets the item's name be compared with
        // bamboo.name.
        itemName = itemName.Substring(0, itemName.Length - ItemManager.Suffix.Length);
        string objName = obj.name;

        Item itemScript = item.GetComponent<Item>();

        if (itemName == bamboo.name && objName == loudspeaker.name && currentStep == 1)
        {
            itemScript.IsDeath = true;
            AddStep();
            ToolHelper.DelayCallBack(() =>
            {
                // Requires an ActionTrigger on the loudspeaker; it is fetched when the delayed
                // callback runs.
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
        MessageBoxManager.Instance.Open("HelpMessagebox", new MessageBoxManager.MessageBoxArgs());
        HelpBoxViewModel.Instance.Init();
    }
}
