/*
 * Scripts level 17's clicks and item drops by comparing the touched object's name with the scene
 * objects assigned in the inspector. ClickInteract runs the base handling first, then lets only
 * the first matching branch act, since each branch returns: it opens the grass patches and gifts,
 * reveals the scissors and soccer ball, and collects pickups. ItemInteract strips the inventory
 * suffix from the dragged item's name before matching it to a target. Scissors on santa reveal the
 * bamboo, and bamboo on the loudspeaker is the branch that silences it; opening grass1 or kicking
 * the ball at xiaoMing3 fails the level.
 */
using UnityEngine;
using DG.Tweening;
public class Level17:LevelFrame
{
    [Space(15)]
    public GameObject brick;
    public GameObject grass1;
    public GameObject grass2;
    public GameObject gaiLun;
    public GameObject scissors;
    public GameObject bamboo;
    public GameObject santa;
    public GameObject xiaoMing1;
    public GameObject xiaoMing2;
    public GameObject xiaoMing3;
    public GameObject gift1;
    public GameObject gift2;
    public GameObject soccer;
    public GameObject bang;
    protected  override void OnAwake()
    {
        base.OnAwake();
        currentLevel = 17;
    }

    public override void ClickInteract(GameObject obj)
    {
        base.ClickInteract(obj);
        string objName = obj.name;
        if(objName == brick.name)
        {
            TurnOverBrick(brick);
            return;
        }
        // Runs after base.ClickInteract has already handled this loudspeaker click; this level
        // additionally hides xiaoMing3.
        if(objName == loudspeaker.name)
        {
            xiaoMing3.SetActive(false);
            return;
        }
        if(objName == grass1.name)
        {
            PlaySound("Grass");
            // Grass and gift objects share a two-child layout: the collider goes off so the object
            // reacts only once, child 0 is hidden and child 1 is shown as the opened state.
            obj.GetComponent<Collider2D>().enabled = false;
            obj.transform.GetChild(0).gameObject.SetActive(false);
            obj.transform.GetChild(1).gameObject.SetActive(true);
            gaiLun.SetActive(true);

            StartCoroutine(ActionOfXM(1, xiaoMing2, "Shock"));
            PlaySound("Hey", 0.8f);
            // Timeline: wait 0.5 s, fade gaiLun to full alpha over 0.5 s, and at the 1 s mark, the
            // end of that fade, reset xiaoMing2's rotation to zero.
            var seq = DOTween.Sequence();
            seq.AppendInterval(0.5f)
            .Append(gaiLun.GetComponent<SpriteRenderer>().DOFade(1, 0.5f).SetEase(Ease.Linear))
            .InsertCallback(1, ()=> xiaoMing2.transform.rotation = Quaternion.Euler(0, 0, 0));
            GameController.Instance.LevelFail(FailResult.Normall,2f);
            return;
        }
        if (objName == grass2.name)
        {
            PlaySound("Grass");
            obj.GetComponent<Collider2D>().enabled = false;
            obj.transform.GetChild(0).gameObject.SetActive(false);
            obj.transform.GetChild(1).gameObject.SetActive(true);
            scissors.SetActive(true);
            return;
        }
        if (objName == scissors.name||objName == bamboo.name)
        {
            // Only the scissors and bamboo pickups call AddStep; the soccer pickup at the end of
            // this method does not.
            AddStep();
            obj.SetActive(false);
            PopItemMessageBox(objName);
            return;
        }
        if(objName == gift1.name)
        {
            PlaySound("Box");
            obj.GetComponent<Collider2D>().enabled = false;
            obj.transform.GetChild(0).gameObject.SetActive(false);
            obj.transform.GetChild(1).gameObject.SetActive(true);
            return;
        }
        if(objName == gift2.name)
        {
            PlaySound("Box");
            obj.GetComponent<Collider2D>().enabled = false;
            obj.transform.GetChild(0).gameObject.SetActive(false);
            obj.transform.GetChild(1).gameObject.SetActive(true);
            soccer.SetActive(true);
            return;
        }
        if(objName == soccer.name)
        {
            obj.SetActive(false);
            PopItemMessageBox(objName);
        }
    }

    public override void ItemInteract(GameObject item, GameObject obj)
    {
        string itemName = item.name;
        // Inventory copies carry ItemManager.Suffix at the end of their name, and cutting that
        // many characters off gives back the scene object's name. For example, a 12-character name
        // with a 5-character suffix keeps its first 7 characters. A name shorter than the suffix
        // makes Substring throw.
        itemName = itemName.Substring(0, itemName.Length - ItemManager.Suffix.Length);
        string objName = obj.name;
        var itemComponent = item.GetComponent<Item>();
        if (itemName == scissors.name && objName == santa.name)
        {
            itemComponent.IsDeath = true;
            // Hiding santa's second child and showing bamboo makes bamboo clickable, and the click
            // handler then turns it into a pickup.
            santa.transform.GetChild(1).gameObject.SetActive(false);
            bamboo.SetActive(true);
            return;
        }
        if(itemName == bamboo.name && objName == loudspeaker.name)
        {
            // This branch completes the loudspeaker: AddStep, xiaoMing1's CloseSound action
            // started with 0.5, CloseSound(1f) and the Turnoff sound.
            itemComponent.IsDeath = true;
            AddStep();
            xiaoMing3.SetActive(false);
            StartCoroutine(ActionOfXM(0.5f, xiaoMing1, "CloseSound"));
            CloseSound(1f);
            PlaySound("Turnoff", 1f);
            return;
        }
        if(itemName == soccer.name && objName == xiaoMing3.name)
        {
            itemComponent.IsDeath = true;
            GameController.Instance.LevelFail(FailResult.CoverFace, 5);
            // The picked-up ball is reused for the kick: it is placed at world (2.26, -2.72) and
            // reactivated with its collider off, so it cannot be collected again.
            soccer.transform.position = new Vector3(2.26f, -2.72f);
            soccer.GetComponent<Collider2D>().enabled = false;
            soccer.SetActive(true);
            xiaoMing3.GetComponent<Animator>().SetTrigger("Kick");
            var seq = DOTween.Sequence();
            // The flight lasts 2.6 s: a 0.2 s wait, 1.2 s rising to local Y 13.5, a snap to world
            // (3.23, 13.5) that shifts it sideways, and 1.2 s falling to local Y 0.75. Then bang
            // appears, the ball hides and xiaoMing3 gets the Head trigger.
            seq.AppendInterval(0.2f)
            .Append(soccer.transform.DOLocalMoveY(13.5f, 1.2f).SetEase(Ease.OutSine))
            .AppendCallback(() =>
            {
                soccer.transform.position = new Vector3(3.23f, 13.5f, 0);
            })
            .Append(soccer.transform.DOLocalMoveY(0.75f, 1.2f).SetEase(Ease.InSine))
            .AppendCallback(()=>
            {
                bang.SetActive(true);
                soccer.SetActive(false);
                xiaoMing3.GetComponent<Animator>().SetTrigger("Head");
            });

        }
    }



}
