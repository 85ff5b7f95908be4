/*
 * Level 2 is a short chain: collect the poster and bamboo, give the poster to oldMan to lure him
 * aside, then use the bamboo on the loudspeaker. Clicks run the base handling first and then at
 * most one branch of an else-if chain. Clicking oldMan before any step has been taken fails the
 * level.
 */
using UnityEngine;
using DG.Tweening;

public class Level2:LevelFrame
{
    [Space(15)]
    public GameObject oldMan;
    public GameObject poster;
    public GameObject bamboo;
    public GameObject xiaoMing1;
    public GameObject xiaoMing2;
    protected  override void OnAwake()
    {
        base.OnAwake();
        currentLevel = 2;
    }
    public override void ClickInteract(GameObject obj)
    {
        base.ClickInteract(obj);
        string objName = obj.name;
        // Guarded by currentStep == 0, so once the poster step has been counted, clicks on oldMan
        // do nothing here.
        if(objName == oldMan.name && currentStep == 0)
        {
            PlaySound("Beat", 0.5f);
            StartCoroutine(ActionOfXM(0.5f,xiaoMing2,"Hurt"));
            var seq = DOTween.Sequence();
            // At 0.5 s oldMan gets the Hit trigger, then xiaoMing2 is pushed to world X 6.5 over 1
            // s.
            seq.AppendInterval(0.5f).InsertCallback(0.5f, () => oldMan.GetComponentInChildren<Animator>().SetTrigger("Hit")).Append(xiaoMing2.transform.DOMoveX(6.5f, 1f));
            GameController.Instance.LevelFail(FailResult.CoverFace,2f);
        } else if (objName == poster.name && !ItemManager.Instance.IsGridsFull())
        {
            poster.SetActive(false);
            PopItemMessageBox(objName);
        }
        else if (objName == bamboo.name && !ItemManager.Instance.IsGridsFull())
        {
            bamboo.SetActive(false);
            PopItemMessageBox(objName);
        }


    }
    public override void ItemInteract(GameObject item, GameObject obj)
    {

        string itemName = item.name;
        itemName = itemName.Substring(0, itemName.Length - ItemManager.Suffix.Length);
        string objName = obj.name;
        var itemComponent = item.GetComponent<Item>();
        if (itemName == poster.name && objName == oldMan.name)
        {
            itemComponent.IsDeath = true;
            AddStep();
            oldMan.GetComponentInChildren<Animator>().SetTrigger("Lustfully");
            // The loudspeaker collider is enabled only when oldMan's 0.5 s move to world (3, -0.5)
            // ends.
            oldMan.transform.DOMove(new Vector3(3, -0.5f, 0), 0.5f).OnComplete(()=> {
                loudspeaker.GetComponent<Collider2D>().enabled = true;
            });
            PlaySound("Wow");
            return;
        }
        if (itemName == bamboo.name && objName == loudspeaker.name)
        {
            itemComponent.IsDeath = true;
            AddStep();
            StartCoroutine(ActionOfXM(0.5f, xiaoMing1, "CloseSound"));
            CloseSound(1f);
            PlaySound("Turnoff", 1f);
        }
    }
}
