/*
 * Scripts level 16, won by using the sale item on the supermarket so that mamason leaves, and then
 * clicking the loudspeaker. Each pickup of the sale object re-enables the collider on its parent,
 * but only a pickup made while currentStep is below 1 adds a step. Dropping the item on the shop
 * uses it up and lights the shop with no step. Dropping it on the supermarket adds a step, walks
 * mamason off and sets canClickLoudSpeaker at 2 s, which unlocks the loudspeaker branch.
 */
using DG.Tweening;
using UnityEngine;

public class Level16 : LevelFrame
{
    [Space(15f)] public GameObject sale;
    public GameObject shop;
    public GameObject superMarket;

    protected override void OnAwake()
    {
        base.OnAwake();
        currentLevel = 16;
    }

    public override void ClickInteract(GameObject obj)
    {
        base.ClickInteract(obj);
        var objName = obj.name;
        if (objName == sale.name && !ItemManager.Instance.IsGridsFull())
        {
            obj.SetActive(false);
            obj.transform.parent.GetComponent<Collider2D>().enabled = true;
            PopItemMessageBox(objName);
            if (currentStep < 1)
            {
                AddStep();
                return;
            }
        }
        else if (objName == loudspeaker.name && canClickLoudSpeaker)
        {
            AddStep();
            StartCoroutine(ActionOfXM(0.5f, xiaoMing0, "Crouch1"));
            // The Kill trigger and the Turnoff sound are both timed at 1 s, after the 0.5 s crouch
            // delay.
            ToolHelper.DelayCallBack(
                () => loudspeaker.GetComponentInChildren<Animator>().SetTrigger("Kill"), 1f);
            PlaySound("Turnoff", 1f);
        }
    }

    public override void ItemInteract(GameObject item, GameObject obj)
    {
        var itemName = item.name;
        itemName = itemName.Substring(0, itemName.Length - ItemManager.Suffix.Length);
        var objName = obj.name;
        var itemComponent = item.GetComponent<Item>();
        if (itemName == sale.name && objName == shop.name)
        {
            itemComponent.IsDeath = true;
            obj.transform.GetChild(0).gameObject.SetActive(true);
            obj.GetComponent<Collider2D>().enabled = false;
            return;
        }

        if (itemName == sale.name && objName == superMarket.name)
        {
            AddStep();
            itemComponent.IsDeath = true;
            obj.transform.GetChild(0).gameObject.SetActive(true);
            obj.GetComponent<Collider2D>().enabled = false;
            var sequence = DOTween.Sequence();
            sequence.Append(mamason.transform.DOLocalMoveX(11f, 2f));
            sequence.InsertCallback(2f, () => mamasonCom.PlayAnimation("Lustfully"));
            sequence.InsertCallback(2f, () => canClickLoudSpeaker = true);
            // After reaching local x 11 at 2 s, mamason climbs to local y 3.4 over one more second
            // and is then deactivated. The Wow sound is given 1.5.
            sequence.Append(mamason.transform.DOLocalMoveY(3.4f, 1f)
                .OnComplete(() => mamason.SetActive(false)));
            PlaySound("Wow", 1.5f);
            return;
        }
    }
}
