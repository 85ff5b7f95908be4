/*
 * Scripts level 11's responses to clicks and to items dropped on scene objects, each matched by
 * comparing GameObject names. Clicking the soccer ball or the lipstick moves it into the inventory
 * when a grid slot is free, and clicking the box plays its trigger. Clicking the loudspeaker runs
 * either the finishing sequence or a car-hit sequence that fails the level, depending on progress.
 * Dropping the soccer ball on xiaoMing plays a kick that fails the level, while dropping the
 * lipstick on the traffic lights advances a step and moves the car.
 */
using DG.Tweening;
using UnityEngine;

public class Level11 : LevelFrame
{
    public GameObject soccer;
    public GameObject box;
    public GameObject lipstick;
    public GameObject xiaoMing;
    public GameObject xiaoMing1;
    public GameObject trafficLights;
    public GameObject bang;
    public GameObject soccerMove;
    [Space(20)] public GameObject car;
    protected override void OnAwake()
    {
        base.OnAwake();
        currentLevel = 11;
    }

    public override void ClickInteract(GameObject obj)
    {
        var objName = obj.name;
        // The grid check comes before hiding the ball, so a click with a full inventory leaves it
        // in the scene. Unlike the lipstick pickup, this pickup adds no step.
        if (objName == soccer.name && !ItemManager.Instance.IsGridsFull())
        {
            soccer.SetActive(false);
            PopItemMessageBox(objName);
        }

        if (objName == lipstick.name && !ItemManager.Instance.IsGridsFull())
        {
            lipstick.SetActive(false);
            PopItemMessageBox(objName);
            AddStep();
        }

        if (objName == box.name)
        {
            PlaySound("Box");
            box.GetComponent<ActionTrigger>().TriggerAction();
        }

        if (objName == loudspeaker.name)
        {
            // The finishing branch needs currentStep to equal maxStep - 1 at the moment of the
            // click. Its callback's own AddStep then brings currentStep to maxStep, and any
            // earlier click takes the car-hit branch instead.
            if (currentStep == maxStep - 1)
            {
                StartCoroutine(ActionOfXM(0, xiaoMing, "Move"));
                var sequence = DOTween.Sequence();
                // xiaoMing rises to local y 1.5 over 2 s, then from 2 s slides to world x 2.24 in
                // 0.5 s. The callback at 2.5 s fires as that slide ends and swaps to xiaoMing1's
                // crouch.
                sequence.Append(xiaoMing.transform.DOLocalMoveY(1.5f, 2f));
                sequence.Insert(2f, xiaoMing.transform.DOMoveX(2.24f, 0.5f));
                sequence.InsertCallback(2.5f, () =>
                {
                    AddStep();
                    xiaoMing.SetActive(false);
                    StartCoroutine(ActionOfXM(0.5f, xiaoMing1, "Crouch1"));
                    CloseSound(1f);
                    PlaySound("Turnoff", 1f);
                });
            }
            else
            {
                PlaySound("Dididi");
                PlaySound("brake", 0.8f);
                var sequence = DOTween.Sequence();
                // The car and the fall start together at 0. At 0.8 s the Hurt action starts and
                // the 19-unit sideways slide begins, and LevelFail is called at 1 s while the
                // slide still runs.
                sequence.Append(car.transform.DOLocalMoveX(-1.25f, 1f));
                sequence.Insert(0f, xiaoMing.transform.DOLocalMoveY(-3f, 1f));
                sequence.Insert(0.8f, xiaoMing.transform.DOLocalMoveX(19f, 3f));
                StartCoroutine(ActionOfXM(0f, xiaoMing, "Move"));
                sequence.InsertCallback(0.8f, () => StartCoroutine(ActionOfXM(0f, xiaoMing, "Hurt")));
                sequence.InsertCallback(1f, () =>
                {
                    GameController.Instance.LevelFail(FailResult.Normall);
                });
            }
        }
    }

    public override void ItemInteract(GameObject item, GameObject obj)
    {
        var itemName = item.name;
        // The dragged item's name is the scene object's name followed by ItemManager.Suffix.
        // Cutting Suffix.Length characters off the end recovers the name to compare against.
        itemName = itemName.Substring(0, itemName.Length - ItemManager.Suffix.Length);
        var objName = obj.name;
        var itemComponent = item.GetComponent<Item>();
        if (itemName == soccer.name && objName == xiaoMing.name)
        {
            itemComponent.IsDeath = true;
            // LevelFail gets 5f, longer than the kick sequence below (0.2 + 1.2 + 1.2 = 2.6 s),
            // whose hit sound is also set to 2.6.
            GameController.Instance.LevelFail(FailResult.CoverFace, 5f);
            soccer.transform.position = new Vector3(2.26f, -2.72f);
            // The collider is turned off so the reactivated, airborne ball cannot be clicked and
            // picked up again.
            soccer.GetComponent<Collider2D>().enabled = false;
            soccer.SetActive(true);
            xiaoMing.GetComponent<Animator>().SetTrigger("Kick");
            var sequence = DOTween.Sequence();
            sequence.AppendInterval(0.2f);
            sequence.Append(soccer.transform.DOLocalMoveY(13.5f, 1.2f).SetEase(Ease.OutSine));
            // Between the rise and the fall the ball is moved to world x 3.23, y 13.5, so it lands
            // at a different x from where it was kicked.
            sequence.AppendCallback(() => soccer.transform.position = new Vector3(3.23f, 13.5f, 0));
            sequence.Append(soccer.transform.DOLocalMoveY(0.75f, 1.2f).SetEase(Ease.InSine));
            sequence.AppendCallback(() =>
            {
                bang.SetActive(true);
                soccer.SetActive(false);
                xiaoMing.GetComponent<Animator>().SetTrigger("Head");
            });
            PlaySound("Hit", 2.6f);
        }

        if (itemName == lipstick.name && objName == trafficLights.name)
        {
            itemComponent.IsDeath = true;
            trafficLights.GetComponent<ActionTrigger>().TriggerAction();
            AddStep();
            // The car stops at local x -2.85. The car-hit branch later moves it on to -1.25.
            car.transform.DOLocalMoveX(-2.85f, 2f);
        }
    }
}
