/*
 * Scripts level 13 as a chain: give the lollipop to the kid, pick up the gum that falls, give the
 * gum to xiaoMing to blow a bubble, collect the bubble in time, then use it on the loudspeaker.
 * Clicking the kid directly, clicking the bubble too early or letting it finish growing fails the
 * level. The bubble's state passes between the two handlers through bubbleTweener, which a bubble
 * click kills, and canGainBubble, which the growth tween's update sets. Every click goes to the
 * base handler before these checks.
 */
using DG.Tweening;
using UnityEngine;

public class Level13 : LevelFrame
{
    [Space(15f)] public GameObject brick;
    public GameObject lollipop;
    public GameObject kid;
    public GameObject gum;
    public GameObject bubble;
    public GameObject xiaoMing;
    public GameObject bubbleEx;
    public GameObject bang;
    public GameObject bubbleLeakage;
    /// <summary>
    /// Becomes true two whole seconds into the bubble's growth and is not cleared here. It decides
    /// whether clicking the bubble collects it or bursts it.
    /// </summary>
    private bool canGainBubble;
    private Tweener bubbleTweener;

    protected override void OnAwake()
    {
        base.OnAwake();
        currentLevel = 13;
    }

    public override void ClickInteract(GameObject obj)
    {
        base.ClickInteract(obj);
        var objName = obj.name;
        // This branch does not return, so the remaining name checks still run for the same object.
        if (objName == loudspeaker.name)
        {
            xiaoMing.SetActive(false);
        }

        if (objName == kid.name)
        {
            // Child 0 of the kid is swapped for child 2 here, while giving the lollipop swaps it
            // for child 1 instead.
            kid.transform.GetChild(0).gameObject.SetActive(false);
            kid.transform.GetChild(2).gameObject.SetActive(true);
            PlaySound("Children_cry");
            GameController.Instance.LevelFail(FailResult.Normall, 2f);
            return;
        }

        if (objName == brick.name)
        {
            brick.GetComponent<ActionTrigger>().TriggerAction();
            TurnOverBrick(brick);
            return;
        }

        if (objName == lollipop.name && !ItemManager.Instance.IsGridsFull())
        {
            lollipop.SetActive(false);
            PopItemMessageBox(objName);
            AddStep();
            return;
        }

        if (objName == gum.name && !ItemManager.Instance.IsGridsFull())
        {
            gum.SetActive(false);
            PopItemMessageBox(objName);
            AddStep();
            return;
        }

        if (objName == bubble.name && !ItemManager.Instance.IsGridsFull())
        {
            // Killing the growth tween first stops its OnComplete failure from firing after the
            // bubble has been clicked.
            bubbleTweener.Kill();
            if (canGainBubble)
            {
                PopItemMessageBox(objName);
                AddStep();
            }
            else
            {
                // The leak effect copies the bubble's current scale and position, so it appears
                // where the bubble was and at the size it had reached when clicked.
                bubbleLeakage.transform.localScale = bubble.transform.localScale;
                bubbleLeakage.transform.localPosition = bubble.transform.localPosition;
                bubbleLeakage.SetActive(true);
                GameController.Instance.LevelFail(FailResult.Normall, 1.5f);
            }

            bubble.SetActive(false);
            return;
        }
    }

    public override void ItemInteract(GameObject item, GameObject obj)
    {
        var itemName = item.name;
        itemName = itemName.Substring(0, itemName.Length - ItemManager.Suffix.Length);
        var objName = obj.name;
        var itemComponent = item.GetComponent<Item>();
        if (itemName == lollipop.name && objName == kid.name)
        {
            AddStep();
            itemComponent.IsDeath = true;
            PlaySound("Children_laugh");
            kid.transform.GetChild(0).gameObject.SetActive(false);
            kid.transform.GetChild(1).gameObject.SetActive(true);
            kid.transform.DOLocalMoveX(8f, 1.2f).SetEase(Ease.Linear);
            ToolHelper.DelayCallBack(() =>
            {
                gum.SetActive(true);
                // The gum jumps to local (-3.3, -3.5) with one 0.3-high hop over 0.5 s, starting
                // 0.2 s after the kid begins walking off.
                gum.transform.DOLocalJump(new Vector2(-3.3f, -3.5f), 0.3f, 1, 0.5f);
            }, 0.2f);
            return;
        }

        if (itemName == gum.name && objName == xiaoMing.name)
        {
            itemComponent.IsDeath = true;
            bubble.SetActive(true);
            var startTime = Time.time;
            // The bubble grows toward scale 1 over 5 s with OutQuad easing. If it is never
            // clicked, OnComplete bursts it with a fading bang and fails the level.
            bubbleTweener = bubble.transform.DOScale(new Vector3(1, 1, 1), 5f).SetEase(Ease.OutQuad).OnUpdate(() =>
            {
                if (canGainBubble) return;
                // Whole seconds elapsed since the drop; for example, 2.4 s floors to 2. The flag
                // is set on the first update where this equals 2, so a click from about 2 s onward
                // collects the bubble.
                var timeSpanSeconds = Mathf.FloorToInt(Time.time - startTime);
                if (timeSpanSeconds == 2)
                {
                    canGainBubble = true;
                }
            }).OnComplete(() =>
            {
                bubble.SetActive(false);
                bang.SetActive(true);
                bubbleEx.SetActive(true);
                bang.GetComponent<SpriteRenderer>().DOFade(0, 0.5f);
                GameController.Instance.LevelFail(FailResult.Normall);
            });
            bubble.transform.DOLocalMove(new Vector3(2.44f, -0.59f, 0), 5f).SetEase(Ease.OutQuad);
            return;
        }

        if (itemName == bubble.name && objName == loudspeaker.name)
        {
            itemComponent.IsDeath = true;
            loudspeaker.GetComponent<ActionTrigger>().TriggerAction();
            CloseSound(0.8f);
            AddStep();
        }
    }
}
