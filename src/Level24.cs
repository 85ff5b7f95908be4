/*
 * Level 24 logic: clicks reveal and collect items, and the items dropped on the kid, the grass or
 * the rainbow decide what happens. Clicking grass2 reveals the shower. Dropping the shower on the
 * grass fades in the rainbow and makes it a target. Dropping the black lollipop on the rainbow
 * yields Lollipop, and Lollipop on the kid runs KnockDown. Clicking the kid, or giving it the
 * popsicle or the black lollipop, makes it cry and fails the level. The kid's children act as
 * poses: child 0 is the default, child 1 is shown by KnockDown, and child 2 by the crying
 * branches.
 */
using UnityEngine;
using DG.Tweening;

public class Level24 : LevelFrame
{
    [Space(15)]
    public GameObject brick;
    public GameObject popsicle;
    public GameObject popsicle2;

    public GameObject kid;
    public GameObject kid2;
    public GameObject grass;
    public GameObject grass2;

    public GameObject sunGlasses;
    public GameObject rainbow;
    public GameObject shower;
    public GameObject audience;
    public GameObject blackLollipop;
    public GameObject bang;
    protected override void OnAwake()
    {
        base.OnAwake();
        currentLevel = 24;
    }
    public override void ClickInteract(GameObject obj)
    {
        // The base handler runs first for every click.
        base.ClickInteract(obj);
        var objName = obj.name;
        if (objName==kid.name)
        {
            PlaySound("Children_cry");
            kid.transform.GetChild(0).gameObject.SetActive(false);
            kid.transform.GetChild(2).gameObject.SetActive(true);
            GameController.Instance.LevelFail(FailResult.Normall,2);
        }
        else if (objName == brick.name)
        {
            TurnOverBrick(brick);
            popsicle.SetActive(true);
        }
        else if(objName==shower.name && !ItemManager.Instance.IsGridsFull())
        {
            AddStep();
            obj.SetActive(false);
            PopItemMessageBox(objName);
        }
        else if(objName==sunGlasses.name && !ItemManager.Instance.IsGridsFull())
        {
            AddStep();
            obj.SetActive(false);
            // The sunglasses enter the inventory under the name Lens rather than their object
            // name.
            PopItemMessageBox("Lens");
        }
        else if(objName==grass.name)
        {
            PlaySound("Grass");
            obj.transform.GetChild(0).gameObject.SetActive(false);
            obj.transform.GetChild(1).gameObject.SetActive(true);
        }
        else if (objName == grass2.name)
        {
            PlaySound("Grass");
            obj.transform.GetChild(0).gameObject.SetActive(false);
            obj.transform.GetChild(1).gameObject.SetActive(true);
            obj.GetComponent<Collider2D>().enabled=false;
            shower.SetActive(true);
        }
        else if(objName==popsicle.name)
        {
            obj.SetActive(false);
            PopItemMessageBox(objName);    
        }
        else if(objName==audience.name && !ItemManager.Instance.IsGridsFull())
        {
            AddStep();
            // The audience yields Chopsticks once; its collider is turned off so it cannot be
            // clicked again.
            PopItemMessageBox("Chopsticks");
            obj.GetComponent<Collider2D>().enabled = false;
            obj.transform.GetChild(0).gameObject.SetActive(false);
            obj.transform.GetChild(1).gameObject.SetActive(true);
        }
    }

    public override void ItemInteract(GameObject item, GameObject obj)
    {
        var itemName = item.name;
        itemName = itemName.Substring(0, itemName.Length - ItemManager.Suffix.Length);
        var objName = obj.name;
        var itemCom = item.GetComponent<Item>();
        // Lollipop is matched by a literal name because it enters the inventory by name from the
        // rainbow branch below, not from a field of this class.
        if (itemName =="Lollipop" && objName==kid.name)
        {
            AddStep();
            itemCom.IsDeath = true;
            PlaySound("Children_laugh");
            KnockDown();
        }
        else if((itemName==blackLollipop.name || itemName==popsicle.name) && objName == kid.name)
        {
            PlaySound("Children_cry");
            kid.transform.GetChild(0).gameObject.SetActive(false);
            kid.transform.GetChild(2).gameObject.SetActive(true);
            // The rejected item reappears in the scene: popsicle2 for the popsicle, blackLollipop
            // for the black lollipop.
            if (itemName == popsicle.name)
            {
                popsicle2.SetActive(true);
            }
            else
            {
                blackLollipop.SetActive(true);
            }
            GameController.Instance.LevelFail(FailResult.Normall,2);
        }
        else if (itemName == shower.name && objName == grass.name)
        {
            AddStep();
            itemCom.IsDeath = true;
            PlaySound("Shining");
            rainbow.SetActive(true);
            // The rainbow's collider is enabled only when the 1s fade completes, so nothing can be
            // dropped on it before then.
            rainbow.GetComponent<SpriteRenderer>().DOFade(1, 1).OnComplete(() => { rainbow.GetComponent<Collider2D>().enabled = true; });
        }
        else if (itemName==blackLollipop.name && objName==rainbow.name)
        {
            AddStep();
            itemCom.IsDeath = true;
            PopItemMessageBox("Lollipop");
        }
    }

    /// <summary>
    /// Timeline, in world X via DOMoveX: the kid slides to 7 over 1.2s. At 1.2s kid2 appears and
    /// slides to -7, arriving at 2.7s. At 1.5s the loudspeaker turns 90 degrees in 0.1s while the
    /// hit sound, bang and CloseSound fire. The bang fades out from 2s to 2.5s.
    /// </summary>
    private void KnockDown()
    {
        kid.transform.GetChild(0).gameObject.SetActive(false);
        kid.transform.GetChild(1).gameObject.SetActive(true);
        Sequence sequence = DOTween.Sequence();
        sequence.Append(kid.transform.DOMoveX(7, 1.2f).SetEase(Ease.Linear));
        sequence.InsertCallback(1.2f, () => { kid2.SetActive(true);});
        sequence.Append(kid2.transform.DOMoveX(-7, 1.5f).SetEase(Ease.Linear));
        sequence.Insert(1.5f, loudspeaker.transform.DORotate(new Vector3(0, 0, 90), 0.1f));
        sequence.InsertCallback(1.5f, () => { PlaySound("Hit");bang.SetActive(true);CloseSound(); });
        sequence.Insert(2, bang.GetComponent<SpriteRenderer>().DOFade(0, 0.5f));
    }
}
