/*
 * Level 18 handles clicks through independent if blocks with no early returns, so only the
 * loudspeaker branch reaches base.ClickInteract. The poster needs three clicks to tilt and expose
 * a crevice, the shampoo is collected into the inventory, and clicking oldMan fails the level.
 * Dropping the shampoo on xiaoMing fails, but dropping it on oldMan counts a step and animates
 * mamason half a second later. The loudspeaker finishes the level only when currentStep is one
 * below maxStep.
 */
using UnityEngine;
using DG.Tweening;

public class Level18:LevelFrame
{
    [Space(30)]
    public GameObject poster;
    public GameObject crevice;
    public GameObject shampoo;
    public GameObject xiaoMing;
    public GameObject xiaoMing2;
    public GameObject xiaoMing3;
    public GameObject oldMan;
    /// <summary>
    /// Counts poster clicks; the guard below caps it at 3, so the tilt happens exactly once.
    /// </summary>
    private int clickPosterNum;
    protected override void OnAwake()
    {
        base.OnAwake();
        currentLevel = 18;
    }

    public override void ClickInteract(GameObject obj)
    {
        string objName = obj.name;
        // Pickup is refused while the inventory grids are full, which leaves shampoo in the scene
        // to be clicked again.
        if(objName == shampoo.name && !ItemManager.Instance.IsGridsFull())
        {
            shampoo.SetActive(false);
            PopItemMessageBox(objName);
            AddStep();
        }
        if(objName == poster.name && clickPosterNum< 3)
        {
            clickPosterNum++;
            if(clickPosterNum == 3)
            {
                // The poster's parent, not the poster itself, is turned -45 degrees about Z, and
                // the crevice becomes visible.
                poster.transform.parent.rotation = Quaternion.Euler(0, 0, -45);
                crevice.SetActive(true);
            }
        }
        if(objName == crevice.name)
        {
            crevice.GetComponent<ActionTrigger>().TriggerAction();
        }
        if(objName == loudspeaker.name)
        {
            // Last step: swap xiaoMing for xiaoMing3, play Crouch1, close the sound and call
            // AddStep. Any earlier click hides xiaoMing and defers to the base loudspeaker
            // handling.
            if (currentStep == maxStep  - 1)
            {
                xiaoMing.SetActive(false);
                xiaoMing3.SetActive(true);
                StartCoroutine(ActionOfXM(0.5f, xiaoMing3, "Crouch1"));
                CloseSound(1f);
                PlaySound("Turnoff", 1f);
                AddStep();
            }else
            {
                xiaoMing.SetActive(false);
                base.ClickInteract(obj);
            }
        }
        if(objName == oldMan.name)
        {
            xiaoMing.SetActive(false);
            StartCoroutine(ActionOfXM(0.5f, xiaoMing2, "Hurt"));
            xiaoMing2.SetActive(true);
            var seq = DOTween.Sequence();
            seq.Append(xiaoMing2.transform.DOScale(Vector3.one,0.5f))
            .Append(xiaoMing2.transform.DOMoveX(6.5f, 1f));
            GameController.Instance.LevelFail(FailResult.CoverFace, 2f);
        }

    }

    public override void ItemInteract(GameObject item, GameObject obj)
    {
        string itemName = item.name;
        itemName = itemName.Substring(0, itemName.Length - ItemManager.Suffix.Length);
        string objName = obj.name;
        var itemComponent = item.GetComponent<Item>();
        if (itemName == shampoo.name && objName == xiaoMing.name)
        {
            PlaySound("Duang");
            itemComponent.IsDeath = true;
            xiaoMing.GetComponent<ActionTrigger>().TriggerAction();
            GameController.Instance.LevelFail(FailResult.Normall, 2f);
        }
        if (itemName == shampoo.name && objName == oldMan.name)
        {
            PlaySound("Duang");
            itemComponent.IsDeath = true;
            oldMan.GetComponent<ActionTrigger>().TriggerAction();
            AddStep();
            var seq = DOTween.Sequence();
            // After 0.5 s mamason plays Lustfully and moves to local (-0.76, 0.56) over 1 s.
            ToolHelper.DelayCallBack(() =>
            {
                mamasonCom.PlayAnimation("Lustfully");
                mamason.transform.DOLocalMove(new Vector3(-0.76f, 0.56f, 0), 1);
            }, 0.5f);
        }
    }
}
