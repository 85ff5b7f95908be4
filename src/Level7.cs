/*
 * Runs the seventh level: the brick hides a basketball, which is picked up when the inventory has
 * room, with each of these adding a step. Clicking the basketball team fails the level with a fire
 * effect. Dropping the basketball on the team plays a timed shot that tips the loudspeaker over
 * and stops the music. Giving it to mamason shows the ending overlay and fails the level.
 */
using UnityEngine;
using DG.Tweening;

public class Level7 : LevelFrame
{
    [Space(15)] public GameObject brick;
    public GameObject xiaoMing;
    public GameObject basketball;
    public GameObject basketball2;
    public GameObject fireBasketball;
    public GameObject basketballTeam;
    public GameObject fire;
    public GameObject bang;
    protected override void OnAwake()
    {
        base.OnAwake();
           currentLevel = 7;
    }

    public override void ClickInteract(GameObject obj)
    {
        var objName = obj.name;
        if (objName == brick.name)
        {
            TurnOverBrick(brick);
            basketball.SetActive(true);
            AddStep();
        }
        else if (objName == basketball.name && !ItemManager.Instance.IsGridsFull())
        {
            AddStep();
            basketball.SetActive(false);
            PopItemMessageBox(objName);
        }
        else if (objName == basketballTeam.name)
        {
            GameController.Instance.LevelFail(FailResult.Embarrass, 2.5f);
            var sequence = DOTween.Sequence();
            // The fire sprite fades to full opacity over 1 s alongside the failure.
            sequence.Append(fire.GetComponent<SpriteRenderer>().DOFade(1, 1));
            PlaySound("Angry",0.5f);
        }
    }

    public override void ItemInteract(GameObject item, GameObject obj)
    {
        var itemName = item.name;
        itemName = itemName.Substring(0, itemName.Length - ItemManager.Suffix.Length);
        var objName = obj.name;
        var itemModel = item.GetComponent<Item>();
        //篮球物品交互篮球队篮球飞出整个画面，篮球队攻击，flysprite上台，扩音器炸了
        if (itemName == basketball.name && objName == basketballTeam.name)
        {
            //关卡进度增加
            AddStep();
            itemModel.IsDeath = true;
            basketball2.SetActive(true);
            basketballTeam.GetComponentInChildren<Animator>().SetTrigger("Throw");
            var sequence = DOTween.Sequence();
            // Timeline: basketball2 rises to local y 13.5 from 0 to 1.5 s, then fireBasketball
            // drops to local y 5 from 1.5 to 3.0 s. MoveMainLen runs at 1.0 s, and the appended
            // callback runs at 3.0 s when the drop ends.
            sequence.Append(basketball2.transform.DOLocalMoveY(13.5f, 1.5f).SetEase(Ease.OutSine));
            sequence.Append(fireBasketball.transform.DOLocalMoveY(5, 1.5f).SetEase(Ease.InSine));
     
            sequence.InsertCallback(1f, () =>
            {
                LevelManager.Instance.MoveMainLen();
            });
             sequence.AppendCallback(() =>
            {//炸了
                PlaySound("Hit", 0);
                bang.SetActive(true);
                fireBasketball.SetActive(false);
                // The loudspeaker is turned to 90° and its first child to -90° local, so the
                // child's combined Z rotation is 90 − 90 = 0 relative to the loudspeaker's parent
                // while the body lies on its side.
                loudspeaker.transform.localRotation = Quaternion.Euler(0, 0, 90);
                loudspeaker.transform.GetChild(0).localRotation = Quaternion.Euler(0, 0, -90);
                CloseSound();
            });
        }
        else if (itemName == basketball.name && objName == mamason.name)
        {
            itemModel.IsDeath = true;
            // mamason and ending are inherited members. ending is shown and xiaoMing hidden, then
            // after 1 s ending's colour tweens to transparent white over 1 s.
            mamason.GetComponent<Mamason>().HideFrontDama();
            ending.SetActive(true);
            xiaoMing.SetActive(false);
            var sequence = DOTween.Sequence();
            sequence.AppendInterval(1f);
            sequence.Append(ending.GetComponent<SpriteRenderer>().DOColor(new Color(1, 1, 1, 0), 1));
            GameController.Instance.LevelFail(FailResult.Dance);
        }
    }
}
