/*
 * Level 21 counts steps through pickups and item drops until oldMan and mamason are lured aside,
 * which enables the loudspeaker for the last click. Clicks go through early-return branches
 * without calling the base handler. Picking up the triangle, headphones and coin counts steps,
 * picking up the trash reveals the coin, and clicking oldMan fails until only one step is left.
 * Nekophones or the Maid item dropped on the audience counts a step and schedules TurnLusty, the
 * coin dropped on the clothes shop yields Maid, and trash dropped on mamason or oldMan fails.
 */
using UnityEngine;
using DG.Tweening;
public class Level21:LevelFrame
{
    [Space(15)]
    public GameObject triangle;
    public GameObject xiaoMing;
    public GameObject audience;
    public GameObject trash;
    public GameObject oldMan;
    public GameObject headphones;
    public GameObject nekophones;
    public GameObject coin;
    public GameObject clothesShop;
    protected  override void OnAwake()
    {
        base.OnAwake();
        currentLevel = 21;
    }

    public override void ClickInteract(GameObject obj)
    {
        string objName = obj.name;
        // oldMan fails the level only while currentStep is below maxStep - 1; after that, clicks
        // on him match no branch.
        if(objName == oldMan.name && currentStep < (maxStep - 1))
        {
            PlaySound("Beat", 0.5f);
            StartCoroutine(ActionOfXM(0.5f, xiaoMing, "Hurt"));
            var seq = DOTween.Sequence();
            seq.AppendInterval(0.5f).InsertCallback(0.5f, () => oldMan.GetComponentInChildren<Animator>().SetTrigger("Hit")).Append(xiaoMing.transform.DOMoveX(6.5f, 1f));
            GameController.Instance.LevelFail(FailResult.CoverFace, 2f);
            return;
        }
        if(objName == triangle.name)
        {
            AddStep();
            obj.SetActive(false);
            PopItemMessageBox(objName);
            return;
        }
        if(objName == headphones.name)
        {
            AddStep();
            obj.SetActive(false);
            PopItemMessageBox(objName);
            // The audience's collider is turned on here, so drops on it can happen only after the
            // headphones are taken.
            audience.GetComponent<Collider2D>().enabled = true;
            return;
        }
        if(objName == trash.name)
        {
            // Trash is collected without a step; it is the pickup that reveals the coin.
            obj.SetActive(false);
            PopItemMessageBox(objName);
            coin.SetActive(true);
            return;
        }
        if(objName == coin.name)
        {
            AddStep();
            obj.SetActive(false);
            PopItemMessageBox(objName);
            return;
        }
        if(objName == loudspeaker.name && currentStep == maxStep - 1)
        {
            AddStep();
            StartCoroutine(ActionOfXM(0.5f, xiaoMing0, "Crouch1"));
            // The Kill trigger on the loudspeaker's child animator is delayed by 1 s, while
            // Crouch1 is started with 0.5.
            ToolHelper.DelayCallBack(() => loudspeaker.GetComponentInChildren<Animator>().SetTrigger("Kill"),1);
            PlaySound("Turnoff", 1f);

        }
    }
    public override void ItemInteract(GameObject item, GameObject obj)
    {
        
        string itemName = item.name;
        itemName = itemName.Substring(0, itemName.Length - ItemManager.Suffix.Length);
        string objName = obj.name;
        var itemComponent = item.GetComponent<Item>();
        if (itemName == nekophones.name && objName == audience.name)
        {
            itemComponent.IsDeath = true;
            AddStep();
            // The nekophones scene object is made visible, then TurnLusty runs 0.5 s later.
            nekophones.SetActive(true);
            ToolHelper.DelayCallBack(() => TurnLusty(), 0.5f);
        }
        // Maid is the item name handed out by the coin-on-clothes-shop drop below; dropped on the
        // audience, it swaps audience child 1 for child 2.
        if (itemName == "Maid"&& objName == audience.name)
        {
            itemComponent.IsDeath = true;
            AddStep();
            audience.transform.GetChild(1).gameObject.SetActive(false);
            audience.transform.GetChild(2).gameObject.SetActive(true);
            ToolHelper.DelayCallBack(() => TurnLusty(), 0.5f);
        }else if(itemName == trash.name && objName == mamason.name)
        {
            itemComponent.IsDeath = true;
            GameController.Instance.LevelFail(FailResult.Normall, 2);
            mamasonCom.PlayAnimation("Akimbo");
        }else if(itemName == trash.name && objName == oldMan.name)
        {
            itemComponent.IsDeath = true;
            GameController.Instance.LevelFail(FailResult.Normall, 2);
            oldMan.GetComponentInChildren<Animator>().SetTrigger("Akimbo");
        }
        if (itemName == coin.name && objName == clothesShop.name)
        {
            itemComponent.IsDeath = true;
            AddStep();
            PopItemMessageBox("Maid");
        }

    }
    /// <summary>
    /// 变得色色的
    /// </summary>
    private void TurnLusty()
    {
        // Acts only if currentStep equals maxStep - 1 when it runs, 0.5 s after the drop; a drop
        // that leaves more steps to go does nothing here. oldMan moves to local (3.86, -0.46) and
        // mamason to (-0.7, -1.2) over 0.5 s, and the loudspeaker collider is enabled when oldMan
        // arrives.
        if (currentStep == maxStep-1)
        {
            PlaySound("Wow");
            oldMan.GetComponentInChildren<Animator>().SetTrigger("Lustfully");
            mamasonCom.PlayAnimation("Lustfully");
            oldMan.transform.DOLocalMove(new Vector3(3.86f, -0.46f), 0.5f).OnComplete(()=> {
                loudspeaker.GetComponent<Collider2D>().enabled = true;
            });
            mamason.transform.DOLocalMove(new Vector3(-0.7f, -1.2f), 0.5f);
        }
    }
}
