/*
 * Level 22 logic: each click or item drop is matched against scene objects by GameObject name, and
 * each match runs its own branch of effects. The coin, drink and ultraman figure go into the
 * inventory when it has room. They are then used on the coin machine, the security guard and
 * xiaoMing; the last of these calls ShowPerformance. A fourth click on the guard, or any click on
 * the monster, calls LevelFail. The click counter and cooldown flag keep their values across
 * ClickInteract calls for the life of the component.
 */
using UnityEngine;
using DG.Tweening;

public class Level22 : LevelFrame
{
    [Space(30)]
    public GameObject monster;
    public GameObject security;
    public GameObject coin;
    public GameObject drink;
    public GameObject ultraman;
    public GameObject xiaoMing1;
    public GameObject light;

    [Space(5)]
    public GameObject coinMachine;
    public GameObject xiaoMing;
    public ActionTrigger ulTramanTrigger;
    public GameObject monsterLeg;

    /// <summary>
    /// Cooldown flag: a guard click is only accepted while this is true, and it turns true again
    /// 0.5s after each accepted click.
    /// </summary>
    private bool canClickBaoAn = true;
    /// <summary>
    /// Count of accepted guard clicks. It is never reset here, so the third-click and fourth-click
    /// branches each run once.
    /// </summary>
    private int clickBaoAn;
    protected override void OnAwake()
    {
        base.OnAwake();
        currentLevel = 22;
    }

    public override void ClickInteract(GameObject obj)
    {
        var objName = obj.name;
        //赃物
        if (objName == coin.name && !ItemManager.Instance.IsGridsFull())
        {
            coin.SetActive(false);
            PopItemMessageBox(objName);
            AddStep();
        }
        else if(objName==drink.name && !ItemManager.Instance.IsGridsFull())
        {
            drink.SetActive(false);
            PopItemMessageBox(objName);
            AddStep();
        }
        else if (objName == ultraman.name && !ItemManager.Instance.IsGridsFull())
        {
            ultraman.SetActive(false);
            PopItemMessageBox(objName);
            AddStep();
        }
        else if (objName==monster.name)
        {
            PlaySound("Godzilla");
        }
        //咚~咚~咚~咚~咚！小明很老实，符合规定
        if (objName == security.name && canClickBaoAn)
        {
            canClickBaoAn = false;
            ToolHelper.DelayCallBack(() => { canClickBaoAn = true; }, 0.5f);
            clickBaoAn++;
            // The animator trigger follows the count: click 1 sends Idle2, click 3 sends Idle4,
            // click 4 sends Idle5. Later clicks keep counting and send Idle6 and up.
            var trigger = "Idle" + (clickBaoAn + 1);
            StartCoroutine(ActionOfXM(0.5f, security, trigger));
            //晚安之吻
            if (clickBaoAn == 3)
            {
                obj.GetComponent<ActionTrigger>().TriggerAction();
            }
            //砰~小明隐私泄露，输了
            else if(clickBaoAn==4)
            {
                xiaoMing1.SetActive(true);
                PlaySound("Beat",0.5f);
                Sequence sequence = DOTween.Sequence();
                sequence.Append(xiaoMing1.transform.DOScale(Vector3.one, 0.5f));
                sequence.Append(xiaoMing1.transform.DOLocalMoveX(20,1));
                GameController.Instance.LevelFail(FailResult.CoverFace);
                StartCoroutine(ActionOfXM(0.5f, xiaoMing1, "Hurt"));
            }
        }
        //没人
        if (objName == loudspeaker.name)
        {
            xiaoMing.SetActive(false);
            base.ClickInteract(obj);
        }
        //哪来的大长腿，小明凉了
        if (objName == monster.name)
        {
            monsterLeg.SetActive(true);
            Sequence sequence = DOTween.Sequence();
            sequence.Append(monsterLeg.transform.DOLocalMoveY(5.19f, 0.5f).SetEase(Ease.Linear));
            sequence.InsertCallback(0.4f, () =>
            {
                StartCoroutine(ActionOfXM(0, xiaoMing, "Hurt"));
            });
            sequence.Insert(0.4f, xiaoMing.transform.DOLocalMove(new Vector3(11, -6.4f, 0), 1));
            sequence.InsertCallback(0.5f, () =>
            {
                GameController.Instance.LevelFail(FailResult.Normall, 1);
            });
        }
    }

    public override void ItemInteract(GameObject item, GameObject obj)
    {
        var itemName = item.name;
        // Strips ItemManager.Suffix off the end of the dragged item's name so it can be compared
        // with scene object names. Item names must be at least as long as the suffix, or Substring
        // throws.
        itemName = itemName.Substring(0, itemName.Length - ItemManager.Suffix.Length);
        var objName = obj.name;
        var itemCom = item.GetComponent<Item>();
        //赃物投币
        if (itemName == coin.name && objName == coinMachine.name)
        {
            PlaySound("Coin");
            itemCom.IsDeath = true;
            coinMachine.GetComponent<ActionTrigger>().TriggerAction();
        }
        //保安喝饮料，小明上厕所
        if (itemName == drink.name && objName == security.name)
        {
            itemCom.IsDeath = true;
            ulTramanTrigger.TriggerAction();
        }
        //小明带上胶泥超人，世界不许他死，胜利目标达成
        if(itemName==ultraman.name && objName==xiaoMing.name)
        {
            itemCom.IsDeath = true;
            StartCoroutine(ActionOfXM(0, xiaoMing, "Superman"));
            AddStep();
            Sequence sequence = DOTween.Sequence();
            // The light appears 1s after the drop and ShowPerformance runs at 1.5s.
            sequence.InsertCallback(1,()=>{ light.SetActive(true); });
            sequence.InsertCallback(1.5f,()=>
            {
                GameController.Instance.ShowPerformance();
            });
        }
    }

}
