/*
 * Runs the fourth level: clicking the brick reveals a lollipop, and clicking the lollipop stores
 * it when the inventory has room. Dropping the lollipop on the kid adds a step and plays
 * KnockDown, which ends the music. Clicking the kid directly fails the level unless currentStep is
 * 2.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Level 4
/// 一个小孩和一个棒棒糖
/// 棒棒糖物品交互小孩，棒棒糖消失，小孩出画面，在出现一个小孩，bang
/// </summary>
public class Level4 : LevelFrame
{
    [Space(15)] public GameObject brick;
    public GameObject lollipop;
    public GameObject kid;
    public GameObject kid2;
    public GameObject bang;

    protected override void OnAwake()
    {
        base.OnAwake();
        currentLevel = 4;
    }

    public override void ClickInteract(GameObject obj)
    {
        base.ClickInteract(obj);
        var objName = obj.name;
        // When currentStep is exactly 2, a click on the kid does nothing here. At any other step
        // it shows kid child 2, plays crying and fails the level.
        if (objName == kid.name && currentStep != 2)//这是key
        {
            kid.transform.GetChild(0).gameObject.SetActive(false);
            kid.transform.GetChild(2).gameObject.SetActive(true);
            PlaySound("Children_cry");
            GameController.Instance.LevelFail(FailResult.Normall, 2);
        }
        else if (objName == brick.name)
        {
            TurnOverBrick(brick);
            lollipop.SetActive(true);
        }
        else if (objName == lollipop.name && !ItemManager.Instance.IsGridsFull())
        {
            lollipop.SetActive(false);
            PopItemMessageBox(objName);
            AddStep();
        }
    }

    public override void ItemInteract(GameObject item, GameObject obj)
    {
        var itemName = item.name;
        // Strips ItemManager.Suffix by length so the item name can match lollipop.name.
        itemName = itemName.Substring(0, itemName.Length - ItemManager.Suffix.Length);
        var objName = obj.name;
        var itemModel = item.GetComponent<Item>();
        if (itemName == lollipop.name && objName == kid.name)
        {
            AddStep();

            KnockDown();   
            PlaySound("Children_laugh");
            itemModel.IsDeath = true;
        }
    }

    private void KnockDown()
    {
        // 小孩出画面，在出现一个小孩，bang，该小孩出框
        kid.transform.GetChild(0).gameObject.SetActive(false);
        kid.transform.GetChild(1).gameObject.SetActive(true);
        var sequence = DOTween.Sequence();
        // Timeline: the kid runs to x = 7 from 0 to 1.2 s. At 1.2 s kid2 appears and, being
        // appended, runs to x = -7 from 1.2 to 2.7 s. At 1.5 s the loudspeaker tips 90° and the
        // hit callback shows bang and stops the music. bang fades from 2.0 to 2.5 s.
        sequence.Append(kid.transform.DOMoveX(7, 1.2f).SetEase(Ease.Linear));
        sequence.InsertCallback(1.2f,() =>
        {
            kid2.SetActive(true);
        });
        sequence.Append(kid2.transform.DOMoveX(-7, 1.5f).SetEase(Ease.Linear));
        sequence.Insert(1.5f, loudspeaker.transform.DORotate(new Vector3(0, 0, 90), 0.1f));
        sequence.InsertCallback(1.5f,() =>
        {
            PlaySound("Hit", 0);
            bang.SetActive(true);
            CloseSound();
        });
       
        sequence.Insert(2f, bang.GetComponent<SpriteRenderer>().DOFade(0, 0.5f));

    }
}
