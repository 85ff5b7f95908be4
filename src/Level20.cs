/*
 * Level 20 runs a timed sequence from OnEnable: a spacecraft fades and scales in over appearTime,
 * then triggers its own and the loudspeaker's actions, counts a step and carries the loudspeaker
 * away over 3 s, after which the level succeeds. Clicks are acted on only while currentStep is
 * below 1. Clicking the spacecraft kills the sequence and plays a 4 s fall that ends in failure,
 * while a loudspeaker click pauses the sequence and defers to the base handling. OnDestroy kills
 * the sequence without completing it.
 */
using DG.Tweening;
using UnityEngine;

public class Level20:LevelFrame
{
    [Space(20)]
    public GameObject spacecraft;
    public GameObject xiaoMing;
    public GameObject brick;
    public GameObject crevice;
    public float appearTime;
    /// <summary>
    /// Built in OnEnable and shared with the click handler and OnDestroy, which pause or kill it.
    /// </summary>
    private Sequence spacecraftTween;
    private ActionTrigger actionTrigger;
    protected override void OnAwake()
    {
        base.OnAwake();
        currentLevel = 20;
    }
    private void OnEnable()
    {
        spacecraftTween = DOTween.Sequence();
        spacecraftTween.Append(spacecraft.transform.DOScale(new Vector3(1, 1, 1), appearTime));
        SpriteRenderer spacecraftRender = spacecraft.GetComponent<SpriteRenderer>();
        actionTrigger = spacecraft.GetComponent<ActionTrigger>();
        // Example with appearTime 2: the fade and scale run from 0 to 2 s and the callback fires
        // at 2 s. From 2 to 5 s the loudspeaker moves to local (3.7, 5.9) and shrinks to zero, and
        // LevelSuccess is called at 5 s.
        spacecraftTween.Insert(0,spacecraftRender.DOFade(1,appearTime))
            .InsertCallback(appearTime, () =>
            {
                loudspeaker.GetComponent<ActionTrigger>().TriggerAction();
                PlaySound("UFO");
                actionTrigger.TriggerAction();
                AddStep();
            });
        spacecraftTween.Insert(0, spacecraftRender.DOFade(1, appearTime));
        var moveTime = 3f;
        spacecraftTween.Insert(appearTime, loudspeaker.transform.DOLocalMove(new Vector3(3.7f, 5.9f, 0), moveTime));
        spacecraftTween.Insert(appearTime, loudspeaker.transform.DOScale(Vector3.zero, moveTime).SetEase(Ease.InQuad));
        spacecraftTween.OnComplete(()=> 
        { 
            GameController.Instance.LevelSuccess(SuccessResult.Normal); 
        });
        // Killing restores the spacecraft to full scale and opacity at once, whatever point the
        // appearance had reached.
        spacecraftTween.OnKill(()=> {
            spacecraft.transform.localScale = new Vector3(1, 1, 1);
            spacecraftRender.DOFade(1, 0);
        });

    }
    public override void ClickInteract(GameObject obj)
    {
        string objName = obj.name;
        if (currentStep < 1)
        {
            if (objName == spacecraft.name)
            {
                PlaySound("UFO",1);
                // Kill(false) stops the sequence without completing it, so OnComplete's
                // LevelSuccess never runs; OnKill still resets the spacecraft.
                spacecraftTween.Kill(false);
                GameController.Instance.LevelFail(FailResult.Rise,4);
                Sequence fall = DOTween.Sequence();
                var fallTime = 1f;
                fall.Append(spacecraft.transform.DOLocalMove(new Vector3(3.8f, 4.4f, 0), fallTime).SetEase(Ease.Linear));
                fall.AppendCallback(() =>
                {
                    actionTrigger.TriggerAction();
                });
                // xiaoMing moves and shrinks for 3 s starting at the 1 s mark, so the fall lasts 4
                // s, the same 4 that is passed to LevelFail.
                var xmFallTime = 3f;
                fall.Insert(fallTime, xiaoMing.transform.DOLocalMove(new Vector3(3.9f, 1f, 0), xmFallTime).SetEase(Ease.Linear));
                fall.Insert(fallTime, xiaoMing.transform.DOScale(Vector3.zero, xmFallTime).SetEase(Ease.Linear));
            }
            if (objName == loudspeaker.name)
            {
                // The sequence is paused rather than killed, so its OnComplete stays pending.
                spacecraftTween.Pause();
                xiaoMing.SetActive(false);
                base.ClickInteract(obj);
            }
            if (objName == brick.name)
            {
                TurnOverBrick(brick);
            }
            if(objName==crevice.name)
            {
                crevice.GetComponent<ActionTrigger>().TriggerAction();
            }
        }
    }
    private void OnDestroy()
    {
        spacecraftTween.Kill(false);
    }
}
