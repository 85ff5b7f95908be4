/*
 * Runs the eighth level: the key is picked up, two grasses can be clicked, and the cage and
 * loudspeaker finish it. grasses1 fails the level after startling xiaoMing2, while grasses2 only
 * plays its sound and action. Using the key on the cage unlocks it and enables the loudspeaker
 * collider. The loudspeaker click is accepted only at the last step.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Level 8
/// 钥匙，两个草丛，一个笼子，一个扩音器
/// 点击错误的草丛会吓到小明，小明受惊关卡直接失败
/// 钥匙打开笼子后，点击扩音器停止乐队
/// </summary>
public class Level8 : LevelFrame
{
    [Space(15)] public GameObject bamboo;
    public GameObject key;
    public GameObject xiaoMing1;
    public GameObject xiaoMing2;
    public GameObject cage;
    public ActionTrigger grasses1;
    public ActionTrigger grasses2;

    protected override void OnAwake()
    {
        base.OnAwake();
        currentLevel = 8;
    }

    public override void ClickInteract(GameObject obj)
    {
        var objName = obj.name;
        if (objName == key.name && !ItemManager.Instance.IsGridsFull())
        {
            key.SetActive(false);
            PopItemMessageBox(objName);
            AddStep();
        }
        else if (objName == grasses1.name)//错误的
        {
            PlaySound("Grass");
            PlaySound("Hey",0.5f);
            grasses1.TriggerAction();
            // After 0.8 s xiaoMing2 is reset to identity rotation; the same 0.8 is passed to
            // ActionOfXM with "Shock".
            ToolHelper.DelayCallBack(() =>
            {
                xiaoMing2.transform.rotation = Quaternion.Euler(0, 0, 0);
            }, 0.8f);
            StartCoroutine(ActionOfXM(0.8f, xiaoMing2, "Shock"));
            GameController.Instance.LevelFail(FailResult.Normall, 2);
        }
        else if (objName == grasses2.name)
        {
            PlaySound("Grass");
            grasses2.TriggerAction();
        }
        else if (objName == loudspeaker.name && currentStep == maxStep-1)
        {
            // Reached only when currentStep equals maxStep - 1, so the key pickup and the cage
            // unlock must already be counted. Otherwise the click falls through to the cage check.
            AddStep();
            StartCoroutine(ActionOfXM(0.5f, xiaoMing0,"Crouch1"));
            CloseSound(1f);
            PlaySound("Turnoff", 1f);
        }
        else if (objName == cage.name)
        {
            PlaySound("Locked");
        }
    }

    public override void ItemInteract(GameObject item, GameObject obj)
    {
        var itemName = item.name;
        itemName = itemName.Substring(0, itemName.Length - ItemManager.Suffix.Length);
        var objName = obj.name;
        var itemModel = item.GetComponent<Item>();
        if (itemName == key.name && objName == cage.name)
        {
            PlaySound("Unlocked");
            AddStep();
            itemModel.IsDeath = true;
            // Uses obj, which matched cage by name, to swap child 0 on and child 1 off. It also
            // disables the cage collider so "Locked" no longer plays.
            obj.transform.GetChild(0).gameObject.SetActive(true);
            obj.transform.GetChild(1).gameObject.SetActive(false);
            obj.GetComponent<Collider2D>().enabled = false;
            loudspeaker.GetComponent<Collider2D>().enabled = true;
        }
    }
}
