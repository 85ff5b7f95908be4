/*
 * Runs the fifth level around baoAn, a key, a cage and the loudspeaker. Each accepted baoAn click
 * raises clickBaoAn and plays the next "Idle" animation. The third click fires baoAn's
 * ActionTrigger, and the fourth sends xiaoMing1 off and fails the level. The key is picked into
 * the inventory and used on the cage, which unlocks it and shows the loudspeaker. Clicking the
 * loudspeaker then stops the music.
 */
using UnityEngine;
using DG.Tweening;
/// <summary>
/// Level 5
/// 包安，一个钥匙、笼子
/// 包安点击三次出现动画，点击包安四次开始攻击，关卡失败
/// key放上去，笼子解锁，扩音器出现，扩音器位置点击可以使乐队停止
/// </summary>
public class Level5 : LevelFrame
{
    [Space(15)] public GameObject xiaoMing1;
    public GameObject baoAn;
    public GameObject key;
    public GameObject cage;
    public GameObject closeCage;

    /// <summary>
    /// Counts accepted baoAn clicks and is never reset, so the third and fourth clicks over the
    /// whole level decide the outcome.
    /// </summary>
    private int clickBaoAn;
    /// <summary>
    /// Click gate: cleared on each accepted click and set again 0.5 s later through
    /// ToolHelper.DelayCallBack, so clicks inside that window are ignored.
    /// </summary>
    private bool canClickBaoAn = true;

    protected override void OnAwake()
    {
        currentLevel = 5;
        base.OnAwake();
    }

    public override void ClickInteract(GameObject obj)
    {
        var objName = obj.name;
        if (objName == baoAn.name && canClickBaoAn)
        {
            canClickBaoAn = false;
            //0.5延时
            ToolHelper.DelayCallBack(() =>
            {
                canClickBaoAn = true;
            },0.5f);
            
            clickBaoAn++;
            AddStep();
            // The animation name runs one ahead of the count: click 1 plays "Idle2", click 3
            // "Idle4", click 4 "Idle5".
            var anim = "Idle" + (clickBaoAn + 1);
            StartCoroutine(ActionOfXM(0.5f, baoAn, anim));
            if (clickBaoAn == 3)
            {
                obj.GetComponent<ActionTrigger>().TriggerAction();
            }
            else if (clickBaoAn == 4)
            {
                PlaySound("Beat",0.5f);
                var sequence = DOTween.Sequence();
                // xiaoMing1 first grows to scale 1 over 0.5 s, then moves to local x 20 over 1 s.
                sequence.Append(xiaoMing1.transform.DOScale(Vector3.one, 0.5f));
                sequence.Append(xiaoMing1.transform.DOLocalMoveX(20, 1));
                GameController.Instance.LevelFail(FailResult.CoverFace);
                StartCoroutine(ActionOfXM(0.5f, xiaoMing1,"Hurt"));
            }
        }
        else if (objName == key.name && !ItemManager.Instance.IsGridsFull())
        {
            key.SetActive(false);
            AddStep();
            PopItemMessageBox(objName);
        }
        else if (objName == loudspeaker.name)
        {
            AddStep();
            StartCoroutine(ActionOfXM(0.5f, xiaoMing0,"Crouch1"));
            CloseSound(1f);
            PlaySound("Turnoff", 1f);
        }
        else if (objName == cage.name)
        {
            // Only happens while the cage collider is on; unlocking turns the collider off.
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
            itemModel.IsDeath = true;
            AddStep();
            // Swaps the cage's visible child (child 0 on, child 1 off) and disables its collider,
            // so clicking no longer plays "Locked".
            cage.transform.GetChild(0).gameObject.SetActive(true);
            cage.transform.GetChild(1).gameObject.SetActive(false);
            cage.GetComponent<Collider2D>().enabled = false;
            //扩音器出现
           loudspeaker.SetActive(true);
           loudspeaker.GetComponent<Collider2D>().enabled = true;
        }
    }
}
