/*
 * Level 23 logic: each click goes to the base LevelFrame handler first, and then object names are
 * matched for this level's own effects. Turning the brick reveals a basketball, and the paper and
 * the basketball can be picked up when the inventory has room. Dropping the paper on the voice
 * object animates a second paper onto it, then calls CloseSound. Clicking the basketball team, or
 * throwing the basketball at them, calls LevelFail.
 */
using UnityEngine;
using DG.Tweening;

public class Level23 : LevelFrame
{
    [Space(15)]
    public GameObject brick;
    public GameObject xiaoMing;
    public GameObject basketballTeam;
    public GameObject fire;

    public GameObject paper;
    public GameObject paper2;
    public GameObject voice;

    public GameObject basketball;
    public GameObject basketball2;
    public GameObject fireBasketball;
    public GameObject bang;
    public GameObject xiaoMing2;
    protected override void OnAwake()
    {
        base.OnAwake();
        currentLevel = 23;
    }

    public override void ClickInteract(GameObject obj)
    {
        // Base handling runs before the name checks, so every click reaches LevelFrame first.
        base.ClickInteract(obj);
        var objName = obj.name;

        if (objName == brick.name)
        {
            TurnOverBrick(brick);
            basketball.SetActive(true);
        }
        else if(objName==basketballTeam.name)
        {
            // Failure is reported at once; the fire fade-in and the angry sound play on top of it.
            GameController.Instance.LevelFail(FailResult.Embarrass,2);
            Sequence sequence = DOTween.Sequence();
            sequence.Append(fire.GetComponent<SpriteRenderer>().DOFade(1, 1));
            PlaySound("Angry",0.5f);
        }
        else if(objName==paper.name && !ItemManager.Instance.IsGridsFull())
        {
            AddStep();
            obj.SetActive(false);
            PopItemMessageBox(objName);
        }
        else if (objName == basketball.name && !ItemManager.Instance.IsGridsFull())
        {
            basketball.SetActive(false);
            PopItemMessageBox(objName);
        }
    }

    public override void ItemInteract(GameObject item, GameObject obj)
    {
        var itemName = item.name;
        itemName = itemName.Substring(0, itemName.Length - ItemManager.Suffix.Length);
        var objName = obj.name;
        var itemCom = item.GetComponent<Item>();
        if (itemName==paper.name && objName==voice.name)
        {
            AddStep();
            itemCom.IsDeath = true;
            paper2.SetActive(true);
            Sequence sequence = DOTween.Sequence();
            // Timeline: a 0.2s pause, then paper2 flies for 1s. At 1.2s the voice object's second
            // child shows and paper2 hides. CloseSound runs at 1.7s.
            sequence.AppendInterval(0.2f);
            sequence.Append(paper2.transform.DOLocalMove(new Vector3(-1.58f, 5.38f,0), 1));
            sequence.InsertCallback(1.2f, () => { voice.transform.GetChild(1).gameObject.SetActive(true);paper2.SetActive(false);  });
            sequence.AppendInterval(0.5f);
            sequence.AppendCallback(()=>{CloseSound();});
        }
        else if(itemName==basketball.name && objName==basketballTeam.name)
        {
            itemCom.IsDeath = true;
            GameController.Instance.LevelFail(FailResult.CoverFace,5);
            basketball2.SetActive(true);
            basketballTeam.GetComponentInChildren<Animator>().SetTrigger("Throw");
            // Timeline: basketball2 rises for 1.5s, then fireBasketball falls from 1.5s to 3s.
            // MoveMainLen runs at 1s, and the hit sound, bang and Head animation land at 3s.
            Sequence sequence = DOTween.Sequence();
            sequence.Append(basketball2.transform.DOLocalMoveY(13.5f, 1.5f).SetEase(Ease.OutSine));
            sequence.Append(fireBasketball.transform.DOLocalMoveY(2,1.5f).SetEase(Ease.InSine));
            sequence.InsertCallback(1f, () => { LevelManager.Instance.MoveMainLen(); });
            sequence.AppendCallback(() =>
            {
                PlaySound("Hit");
                bang.SetActive(true);
                fireBasketball.SetActive(false);
                StartCoroutine(ActionOfXM(0, xiaoMing2, "Head"));
            });
        }
    }
}
