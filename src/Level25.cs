/*
 * Level 25 logic: coins found around the scene are collected and inserted into the coin machine,
 * each insertion advancing a digit display, and the fifth releases a key. The key opens the cage
 * and switches on the loudspeaker's collider; clicking the loudspeaker then calls AddStep and
 * CloseSound. Coins come from coins[0], flying on a looped tween started in OnAwake, from coins[1]
 * behind the crevice, from coins[2] after the third guard click, and from coins[3] in the trash. A
 * fourth guard click fails the level.
 */
using UnityEngine;
using DG.Tweening;

public class Level25 : LevelFrame
{
    [Space(15)]
    public GameObject crevice;

    //笼子
    public GameObject cage;
    //保安
    public GameObject securityGuard;
    //投币机
    public GameObject coinMachine;
    //垃圾桶
    public GameObject trash;
    //密码
    public GameObject number;
    //钥匙
    public GameObject key;


    public GameObject xiaoMing;
    public GameObject xiaoMing1;

    public GameObject[] coins;
    /// <summary>
    /// Holds the flying coin's endless tween so the click that collects that coin can stop it.
    /// </summary>
    private Tweener tween;
    /// <summary>
    /// Number of coins inserted, 0 to 5; it is also the index of the digit child currently shown.
    /// </summary>
    private int index;
    private bool canClickBaoAn = true;
    private int clickBaoAn;
    protected override void OnAwake()
    {
        base.OnAwake();
        currentLevel = 25;
        FlyCoin();
        index = 0;
    }

    public override void ClickInteract(GameObject obj)
    {
        var objName = obj.name;
        // Coins are recognized by the literal names Coin and CoinFly rather than through the coins
        // array, and both add a Coin item.
        if (objName == "Coin" || objName== "CoinFly")
        {
            AddStep();
            obj.SetActive(false);
            PopItemMessageBox("Coin");
            // Only the flying coin owns a tween; killing it stops the loop on the now hidden coin.
            if(tween!=null && objName== "CoinFly")
            {
                tween.Kill();
                tween = null;
            }
        }
        else if(objName==key.name)
        {
            AddStep();
            obj.SetActive(false);
            PopItemMessageBox(objName);
        }
        else if(objName==crevice.name)
        {
            obj.GetComponent<Collider2D>().enabled = false;
            crevice.transform.GetChild(0).gameObject.SetActive(false);
            crevice.transform.GetChild(1).gameObject.SetActive(true);
            coins[1].SetActive(true);
        }
        //咚~咚~咚~咚~咚！小明很老实，符合规定
        else if (objName == securityGuard.name && canClickBaoAn)
        {
            canClickBaoAn = false;
            ToolHelper.DelayCallBack(() => { canClickBaoAn = true; }, 0.5f);
            clickBaoAn++;
            var trigger = "Idle" + (clickBaoAn + 1);
            StartCoroutine(ActionOfXM(0.5f, securityGuard, trigger));
            if (clickBaoAn == 3)
            {
                coins[2].SetActive(true);
                // The coin jumps to local (11.1, 0.5) with height 2, in one hop over 1s. Its
                // collider is enabled only on landing, so it cannot be clicked mid-air.
                coins[2].transform.DOLocalJump(new Vector3(11.1f, 0.5f, 0), 2, 1, 1).OnComplete(() => { coins[2].GetComponent<Collider2D>().enabled = true; });

            }
            //砰~小明隐私泄露，输了
            else if (clickBaoAn == 4)
            {
                xiaoMing1.SetActive(true);
                PlaySound("Beat", 0.5f);
                Sequence sequence = DOTween.Sequence();
                sequence.Append(xiaoMing1.transform.DOScale(Vector3.one, 0.5f));
                sequence.Append(xiaoMing1.transform.DOLocalMoveX(20, 1));
                GameController.Instance.LevelFail(FailResult.CoverFace);
                StartCoroutine(ActionOfXM(0.5f, xiaoMing1, "Hurt"));
            }
        }
        else if(objName==trash.name)
        {
            // The collider goes off first, so the trash tips over and drops coins[3] only once.
            obj.GetComponent<Collider2D>().enabled = false;
            trash.transform.DOLocalMove(new Vector3(13, -3.8f, 0), 0.1f);
            trash.transform.DOLocalRotate(new Vector3(0, 0, 80), 0.1f).OnComplete(()=> { coins[3].SetActive(true); });
        }
        else if (objName == loudspeaker.name)
        {
            AddStep();
            StartCoroutine(ActionOfXM(0.5f, xiaoMing0, "Crouch1"));
            CloseSound(1);
            PlaySound("Turnoff",1);
        }
        else if(objName==cage.name)
        {
            PlaySound("Locked");
        }
    }

    public override void ItemInteract(GameObject item, GameObject obj)
    {
        var itemName = item.name;
        itemName = itemName.Substring(0, itemName.Length - ItemManager.Suffix.Length);
        var objName = obj.name;
        var itemCom = item.GetComponent<Item>();
        // index<5 stops further coins from being taken once the key is out. Example: at index 4 a
        // drop hides digit child 4, shows child 5, index becomes 5 and the key rises. The number
        // object therefore needs children 0 to 5.
        if (itemName == "Coin" && objName == coinMachine.name && index<5)
        {
            PlaySound("Coin");
            itemCom.IsDeath = true;
            number.transform.GetChild(index).gameObject.SetActive(false);
            number.transform.GetChild(index+1).gameObject.SetActive(true);
            index++;
            if(index==5)
            {
                key.SetActive(true);
                key.transform.DOLocalMoveY(0.5f, 0.5f).OnComplete(()=> { key.GetComponent<Collider2D>().enabled = true; });
                AddStep();
            }
        }
        else if(itemName==key.name && objName==cage.name)
        {
            AddStep();
            itemCom.IsDeath = true;
            PlaySound("Unlocked");
            obj.transform.GetChild(0).gameObject.SetActive(true);
            obj.transform.GetChild(1).gameObject.SetActive(false);
            cage.GetComponent<Collider2D>().enabled = false;
            // Turns on the loudspeaker's collider, which clicks on the loudspeaker depend on.
            loudspeaker.GetComponent<Collider2D>().enabled = true;
        }
    }

    private void FlyCoin()
    {
        // SetLoops(-1) repeats the 5s move to X 17.5 until the collect click kills the tween.
        tween = coins[0].transform.DOMoveX(17.5f, 5).SetEase(Ease.Linear).SetLoops(-1);
    }
}
