/*
 * Sets up level 10: clicking the brick turns it over and reveals dry land, clicking the fertilizer
 * takes it as an item, and using the fertilizer on the dry land grows the tree and moves the
 * loudspeaker, while using it on mamason fails the level.
 */
using DG.Tweening;
using UnityEngine;

public class Level10 : LevelFrame
{
    [Space(15)]
    public GameObject brick;
    public GameObject fertilizer;
    public GameObject dryLand;
    public GameObject tree;

    protected override void OnAwake()
    {
        base.OnAwake();
        currentLevel = 10;
    }

    public override void ClickInteract(GameObject obj)
    {
        base.ClickInteract(obj);

        string objName = obj.name;
        if (objName == brick.name)
        {
            TurnOverBrick(brick);
            dryLand.SetActive(true);
            AddStep();
        }
        else if (objName == fertilizer.name && !ItemManager.Instance.IsGridsFull())
        {
            AddStep();
            fertilizer.SetActive(false);
            PopItemMessageBox(objName);
        }
    }

    public override void ItemInteract(GameObject item, GameObject obj)
    {
        string itemName = item.name;
        itemName = itemName.Substring(0, itemName.Length - ItemManager.Suffix.Length);
        string objName = obj.name;

        Item itemScript = item.GetComponent<Item>();

        if (itemName == fertilizer.name && objName == dryLand.name)
        {
            AddStep();
            itemScript.IsDeath = true;
            tree.SetActive(true);
            // On the empty sequence Append starts the scale at 0 over 2 s alongside the Y move;
            // the loudspeaker move and rotation start at 0.5 s and end at 1.5 s, inside the tree's
            // growth.
            Sequence seq = DOTween.Sequence();
            seq.Append(tree.transform.DOScale(new Vector3(1.3f, 1.1f, 1.1f), 2f));
            seq.Insert(0, tree.transform.DOLocalMoveY(6.34f, 2f));
            seq.Insert(0.5f, loudspeaker.transform.DOLocalMove(new Vector3(9f, 15.5f, 0f), 1f));
            seq.Insert(0.5f, loudspeaker.transform.DOLocalRotate(new Vector3(0, 0, -180), 1f));
            PlaySound("Hit", 0.5f);
        }
        else if(itemName == fertilizer.name && objName == mamason.name)
        {
            // The fertilizer is consumed here too, and LevelFail receives FailResult.Embarrass
            // with 2f after the Akimbo animation starts.
            itemScript.IsDeath = true;
            mamasonCom.PlayAnimation("Akimbo");
            GameController.Instance.LevelFail(FailResult.Embarrass, 2f);
        }
    }
}
