/*
 * Runs the ninth level: the brick hides a sword, which is picked up when the inventory has room.
 * Dropping the sword on the battery adds a step and makes the battery leak. Dropping it on the kid
 * or on the loudspeaker fails the level, and clicking the kid also fails it. Reactions are child
 * sprite swaps, or a short tween followed by an animator trigger or animation.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Level 9
/// 剑，一个孩子，一个电池
/// 孩子点一次出现哭的动画，关卡失败
/// 剑向电池交互，电池漏电
/// </summary>
public class Level9 : LevelFrame
{
    [Space(15)] public GameObject brick;
    public GameObject kid;
    public GameObject battery;
    public GameObject sword;
    public GameObject sword2;
    public GameObject sword3;
    public GameObject sword4;

    protected override void OnAwake()
    {
        base.OnAwake();
        currentLevel = 9;
    }

    public override void ClickInteract(GameObject obj)
    {
        base.ClickInteract(obj);
        var objName = obj.name;
        if (objName == brick.name)
        {
            TurnOverBrick(brick);
            sword.SetActive(true);
            AddStep();
        }
        else if (objName == sword.name && !ItemManager.Instance.IsGridsFull())
        {
            AddStep();
            sword.SetActive(false);
            PopItemMessageBox(objName);
        }
        else if (objName == kid.name)
        {
            // Hides child 0 and shows child 2, the same swap used when the sword is dropped on the
            // kid.
            kid.transform.GetChild(0).gameObject.SetActive(false);
            kid.transform.GetChild(2).gameObject.SetActive(true);
            PlaySound("Children_cry");
            GameController.Instance.LevelFail(FailResult.Normall, 2);
            
        }
    }

    public override void ItemInteract(GameObject item, GameObject obj)
    {
        var itemName = item.name;
        itemName = itemName.Substring(0, itemName.Length - ItemManager.Suffix.Length);
        var objName = obj.name;
        var itemModel = item.GetComponent<Item>();
        if (itemName == sword.name && objName == kid.name)
        {
            // Every sword branch marks the dragged item IsDeath; this one also enables sword4
            // before failing.
            itemModel.IsDeath = true;
            kid.transform.GetChild(0).gameObject.SetActive(false);
            kid.transform.GetChild(2).gameObject.SetActive(true);
            sword4.SetActive(true);
            PlaySound("Children_cry");
            GameController.Instance.LevelFail(FailResult.Normall, 2);
        }
        else if (itemName == sword.name && objName == loudspeaker.name)
        {
            PlaySound("Sword",0.2f);
            itemModel.IsDeath = true;
            sword3.SetActive(true);
            // sword3 flies to local (3.21, 4.43) in 0.5 s, and on arrival swaps child 0 for child
            // 2 and plays mamason's "Akimbo". LevelFail runs immediately, before the tween ends.
            sword3.transform.DOLocalMove(new Vector3(3.21f, 4.43f, 0f), 0.5f).OnComplete(() =>
            {
                sword3.transform.GetChild(0).gameObject.SetActive(false);
                sword3.transform.GetChild(2).gameObject.SetActive(true);
                mamasonCom.PlayAnimation("Akimbo");
            });
            GameController.Instance.LevelFail(FailResult.Normall);
        }
        else if (itemName == sword.name && objName == battery.name)
        {
            PlaySound("Sword",0.2f);
            itemModel.IsDeath = true;
            // The only sword use that adds progress. The "Leak" trigger is set only once sword2
            // reaches local (0.4, 8.2) after 0.5 s, and this branch calls neither LevelFail nor
            // CloseSound.
            AddStep();
            sword2.SetActive(true);
            sword2.transform.DOLocalMove(new Vector3(0.4f, 8.2f, 0f), 0.5f).OnComplete(() =>
            {
                battery.GetComponent<Animator>().SetTrigger("Leak");
            });
        }
    }
}
