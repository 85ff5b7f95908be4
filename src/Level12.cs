/*
 * Scripts level 12. Clicking the pot stores it and adds a step, clicking the brick runs its
 * trigger and turns it over, and clicking the fire patch plays an eruption and fails the level.
 * Dropping the pot on the fire patch shows the hot pot and switches it from raw to cooked at 0.8
 * s. At 1 s it plays the Lustfully reaction and slides most of the mamasonCom animators 2.4 units
 * right. A loudspeaker click finishes the level only once currentStep reaches maxStep - 1;
 * otherwise the base handler takes it.
 */
using DG.Tweening;
using UnityEngine;

public class Level12 : LevelFrame
{
    [Space(30f)] public GameObject brick;
    public GameObject pot;
    public GameObject fireLand;
    public GameObject eruption;
    public GameObject xiaoMing;
    public GameObject hotPot;
    public GameObject hotPotInit;
    public GameObject hotPotCooked;
    protected override void OnAwake()
    {
        base.OnAwake();
        currentLevel = 12;
    }

    public override void ClickInteract(GameObject obj)
    {
        var objName = obj.name;
        // Picking the pot up counts as a step of its own, separate from the step added when it is
        // placed on the fire patch.
        if (objName == pot.name && !ItemManager.Instance.IsGridsFull())
        {
            pot.SetActive(false);
            PopItemMessageBox(objName);
            AddStep();
        }

        if (objName == brick.name)
        {
            brick.GetComponent<ActionTrigger>().TriggerAction();
            TurnOverBrick(brick);
        }

        if (objName == loudspeaker.name)
        {
            // On a match, AddStep brings currentStep to maxStep, and the crouch and the Turnoff
            // sound both start after about a second.
            if (currentStep == maxStep - 1)
            {
                AddStep();
                StartCoroutine(ActionOfXM(0.5f, xiaoMing0, "Crouch1"));
                CloseSound(1f);
                PlaySound("Turnoff", 1f);
            }
            else base.ClickInteract(obj);
        }

        if (objName == fireLand.name)
        {
            // The eruption and xiaoMing's turn to face the other way are both delayed 0.5 s to
            // line up with the Shock action. LevelFail gets 2f.
            ToolHelper.DelayCallBack(() =>
            {
                eruption.SetActive(true);
            },0.5f);
            StartCoroutine(ActionOfXM(0.5f, xiaoMing, "Shock"));
            ToolHelper.DelayCallBack(() => xiaoMing.transform.rotation = Quaternion.Euler(0, 180, 0), 0.5f);
            GameController.Instance.LevelFail(FailResult.CoverFace, 2f);
        }
    }

    public override void ItemInteract(GameObject item, GameObject obj)
    {
        var itemName = item.name;
        itemName = itemName.Substring(0, itemName.Length - ItemManager.Suffix.Length);
        var objName = obj.name;
        var itemComponent = item.GetComponent<Item>();

        if (itemName == pot.name && objName == fireLand.name)
        {
            itemComponent.IsDeath = true;
            hotPot.SetActive(true);
            hotPotInit.SetActive(true);
            AddStep();
            var sequence = DOTween.Sequence();
            ToolHelper.DelayCallBack(() =>
            {
                hotPotInit.SetActive(false);
                hotPotCooked.SetActive(true);
            }, 0.8f);
            ToolHelper.DelayCallBack(() =>
            {
                PlaySound("Wow");
                mamasonCom.PlayAnimation("Lustfully");
                foreach (var animator in mamasonCom.DamaAnims)
                {
                    // Each animator's parent name is compared with frontDama's name, so animators
                    // under the front one stay put. Every other animator shifts 2.4 units right of
                    // its current local x; for example, 1.0 becomes 3.4 over 1 s.
                    if (animator.transform.parent.name != mamasonCom.frontDama.name)
                    {
                        var localX = animator.transform.localPosition.x;
                        animator.transform.DOLocalMoveX(localX + 2.4f, 1f);   
                    }
                }
            },1f);
        }
    }
}
