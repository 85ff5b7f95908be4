/*
 * Level 26 logic: one loudspeaker click plays a timed scene with the thief, mamason and xiaoMing0
 * that ends with the wallet jumping into place. Clicking the wallet marks the level overview as
 * passed and reports success. The loudspeaker's collider is switched off on that click, so the
 * scene starts only once.
 */
using UnityEngine;
using DG.Tweening;

public class Level26 : LevelFrame
{
    [Space(15)]
    public GameObject wallet;

    public GameObject thief;

    protected override void OnAwake()
    {
        base.OnAwake();
        currentLevel = 26;
    }

    public override void ClickInteract(GameObject obj)
    {
        var objName = obj.name;
        if (objName == loudspeaker.name)
        {
            obj.GetComponent<Collider2D>().enabled = false;
            StartCoroutine(ActionOfXM(0, xiaoMing0, "Crouch1"));
            Sequence sequence = DOTween.Sequence();
            // Timeline: the thief walks to 2.28 by 2s, turns, coughs and waits, then flips at
            // 2.5s. He walks back to 0 by 3.5s, where mamason turns, then on to -6.5 by 4.5s.
            // mamason leaves at 4.5s and xiaoMing0 walks from 5.5s to 7s.
            sequence.Append(thief.transform.DOLocalMoveX(2.28f, 2).SetEase(Ease.Linear));
            sequence.AppendCallback(() => { thief.transform.rotation = Quaternion.Euler(0, 0, 0);PlaySound("Cough"); });
            sequence.AppendInterval(0.5f);
            sequence.AppendCallback(() => { thief.transform.rotation = Quaternion.Euler(0, 180, 0); });
            sequence.InsertCallback(2, () => { StartCoroutine(ActionOfXM(0, xiaoMing0, "Crouch2")); });
            sequence.Append(thief.transform.DOLocalMoveX(0, 1).SetEase(Ease.Linear)
                .OnComplete(() => {mamasonCom.PlayAnimation("Akimbo");mamasonCom.TurnRound();  }));
            sequence.Append(thief.transform.DOLocalMoveX(-6.5f, 1).SetEase(Ease.Linear));
            sequence.Insert(4.5f, mamason.transform.DOLocalMoveX(-10, 1.2f).SetEase(Ease.Linear));
            sequence.InsertCallback(5.5f, () => { StartCoroutine(ActionOfXM(0, xiaoMing0, "Move")); 
                xiaoMing0.transform.rotation = Quaternion.Euler(0, 0, 0); });
            sequence.Insert(5.5f,xiaoMing0.transform.DOLocalMoveX(-8.5f, 1.5f).SetEase(Ease.Linear));
            BeatSound(7.2f);
            // Append puts this pause after the latest-ending tween, the walk that ends at 7s, so
            // the wallet jumps from about 9s to 10s.
            sequence.AppendInterval(2);
            sequence.Append(wallet.transform.DOLocalJump(new Vector3(0, -1.1f, 0), 3, 1, 1));
        }
        else if (objName == wallet.name)
        {
            InstanceManager.Instance.levelOverViewModel.IsPassed = true;
            GameController.Instance.LevelSuccess(SuccessResult.Passed);
        }
    }

    private void BeatSound(float time)
    {
        // Four rounds: Beat gets t, t+0.4, t+0.8 and t+1.2, while Beat2 gets t, t+0.5, t+1.0 and
        // t+1.5. With t = 7.2 the last value is 8.7.
        for (int i = 0; i < 4; i++)
        {
            PlaySound("Beat", time + 0.4f * i);
            PlaySound("Beat2", time + 0.5f * i);
        }
       
    }
}
