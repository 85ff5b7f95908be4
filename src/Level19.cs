/*
 * Level 19 collects three items by clicking and uses two item drops to reach the loudspeaker.
 * Clicking the answer, the clothes shop and the kite each counts a step, and each works only when
 * the inventory has room; the shop and the kite hand out items named "Bamboo" and "Line" rather
 * than themselves. A Fishingrod dropped on the key fishes it out as a "Key" item. The key dropped
 * on the locked cage opens it and enables the loudspeaker's collider, and a loudspeaker click at
 * the last step finishes the level. Clicking the key directly instead fails the level with a
 * falling plant.
 */
using DG.Tweening;
using UnityEngine;

public class Level19:LevelFrame
{
    [Space(15)]
    public GameObject kite;
    public GameObject answer;
    public GameObject clothesShop;
    public GameObject key;
    public GameObject plant;
    public GameObject cage;
    public GameObject xiaoMing1;
    public GameObject xiaoMing2;
    public GameObject xiaoMing3;
    public GameObject bang;
    protected override void OnAwake()
    {
        base.OnAwake();
        currentLevel = 19;
        canClickLoudSpeaker = true;
    }
    public override void ClickInteract(GameObject obj)
    {
        base.ClickInteract(obj);
        string objName = obj.name;
        if (objName == answer.name && !ItemManager.Instance.IsGridsFull())
        {
            AddStep();
            obj.SetActive(false);
            PopItemMessageBox(objName);
            return;
        }
        if (objName == clothesShop.name && !ItemManager.Instance.IsGridsFull())
        {
            AddStep();
            PopItemMessageBox("Bamboo");
            // The opened shop keeps child 1 and loses its collider, so the Bamboo item can be
            // taken only once.
            obj.GetComponent<Collider2D>().enabled = false;
            obj.transform.GetChild(0).gameObject.SetActive(false);
            obj.transform.GetChild(1).gameObject.SetActive(true);
            return;
        }
        if (objName == kite.name && !ItemManager.Instance.IsGridsFull())
        {
            AddStep();
            PopItemMessageBox("Line");
            obj.GetComponent<Collider2D>().enabled = false;
            // Kite children are swapped the opposite way from the shop: child 1 is hidden and
            // child 0 is shown.
            kite.transform.GetChild(1).gameObject.SetActive(false);
            kite.transform.GetChild(0).gameObject.SetActive(true);
            return;
        }
        if(objName == key.name)
        {
            // The failure is reported at once with 0, while the animation below runs about 2.5 s.
            // The plant falls to local Y 7 in 1.5 s while xiaoMing3 walks to local X 9.65 in the
            // same 1.5 s, and bang, shown when the plant lands, fades out between 2 and 2.5 s.
            GameController.Instance.LevelFail(FailResult.Normall,0);
            PlaySound("Hit", 1.5f);
            xiaoMing3.SetActive(true);
            plant.transform.DOLocalMoveY(7, 1.5f).SetEase(Ease.InSine).OnComplete(()=> {
                plant.transform.GetChild(0).gameObject.SetActive(false);
                plant.transform.GetChild(1).gameObject.SetActive(true);
                bang.SetActive(true);
            });

            StartCoroutine(ActionOfXM(0, xiaoMing3, "Move"));
            xiaoMing3.transform.DOLocalMoveX(9.65f, 1.5f).SetEase(Ease.Linear).OnComplete(() =>
            {
                xiaoMing3.GetComponent<Animator>().SetTrigger("Head");
            });
            ToolHelper.DelayCallBack(() =>
            {
                bang.GetComponent<SpriteRenderer>().DOFade(0, 0.5f);
            },2);
            return;
        }
        // Only a click made while currentStep is maxStep - 1 finishes the level; earlier
        // loudspeaker clicks get only the base handling above.
        if(objName == loudspeaker.name&&currentStep== maxStep - 1)
        {
            AddStep();
            StartCoroutine(ActionOfXM(0.5f, xiaoMing0, "Crouch1"));
            CloseSound(1f);
            PlaySound("Turnoff", 1f);
            return;
        }
        if(objName == cage.name)
        {
            PlaySound("Locked");
        }
    }

    public override void ItemInteract(GameObject item, GameObject obj)
    {
        string itemName = item.name;
        itemName = itemName.Substring(0, itemName.Length - ItemManager.Suffix.Length);
        string objName = obj.name;
        var itemComponent = item.GetComponent<Item>();
        if (itemName == key.name && objName == cage.name)
        {
            PlaySound("Unlocked");
            AddStep();
            itemComponent.IsDeath = true;
            // The cage opens by showing child 0 and hiding child 1. Its collider goes off, so the
            // Locked click no longer plays, and the loudspeaker collider is enabled for the final
            // click.
            obj.transform.GetChild(0).gameObject.SetActive(true);
            obj.transform.GetChild(1).gameObject.SetActive(false);
            obj.GetComponent<Collider2D>().enabled = false;
            loudspeaker.GetComponent<Collider2D>().enabled = true;
            return;
        }
        if(itemName=="Fishingrod"&&objName== key.name)
        {
            AddStep();
            itemComponent.IsDeath = true;
            xiaoMing1.SetActive(false);
            StartCoroutine(ActionOfXM(0, xiaoMing2, "Fishing"));
            var seq = DOTween.Sequence();
            // At 1 s, the end of the interval, the Key item is offered, the key object is hidden
            // and xiaoMing2 is removed.
            seq.AppendInterval(1)
            .InsertCallback(1,()=> {
                PopItemMessageBox("Key");
                obj.SetActive(false);
                xiaoMing2.SetActive(false);
            });

        }
    }
}
