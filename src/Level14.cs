/*
 * Scripts level 14. After the base click handler runs, clicking the brick turns it over and
 * reveals a button that fails the level, and clicking the crevice swaps its child sprites. The
 * trash is collected in two clicks. Dropping the trash on the loudspeaker shrinks it and adds a
 * step, while dropping it on mamason fails the level.
 */
using DG.Tweening;
using UnityEngine;

public class Level14 : LevelFrame
{
    [Space(15f)] public GameObject brick;
    public GameObject trash;
    public GameObject trash2;
    public GameObject crevice;
    public GameObject button;

    protected override void OnAwake()
    {
        base.OnAwake();
        currentLevel = 14;
    }

    public override void ClickInteract(GameObject obj)
    {
        base.ClickInteract(obj);
        var objName = obj.name;
        if (objName == brick.name)
        {
            TurnOverBrick(brick);
            button.SetActive(true);
            return;
        }

        if (objName == crevice.name)
        {
            obj.GetComponent<Collider2D>().enabled = false;
            crevice.transform.GetChild(0).gameObject.SetActive(false);
            crevice.transform.GetChild(1).gameObject.SetActive(true);
            return;
        }

        if (objName == button.name)
        {
            // MoveMainLen runs at once, the Louder trigger follows after a 1 s interval, and
            // LevelFail is given 2f.
            LevelManager.Instance.MoveMainLen();
            var sequence = DOTween.Sequence();
            sequence.AppendInterval(1f);
            sequence.AppendCallback(() =>
            {
                loudspeaker.GetComponentInChildren<Animator>().SetTrigger("Louder");
            });
            GameController.Instance.LevelFail(FailResult.Normall, 2f);
            return;
        }

        if (objName == trash.name)
        {
            // The knock-aside branch is keyed to currentStep being 0. If currentStep is already
            // above 0, a single click collects the trash directly.
            if (currentStep == 0)
            {
                AddStep();
                // The collider stays off until the 0.1 s rotation completes, so a second click
                // cannot land while the trash is still moving.
                obj.GetComponent<Collider2D>().enabled = false;
                trash.transform.DOLocalMove(new Vector3(13f, 2.2f, 0), 0.1f);
                trash.transform.DOLocalRotate(new Vector3(0, 0, 80), 0.1f)
                    .OnComplete(() => obj.GetComponent<Collider2D>().enabled = true);
                return;
            }

            // This second click adds another step, so collecting the trash counts as two steps
            // before it is used on the loudspeaker.
            AddStep();
            obj.GetComponent<Collider2D>().enabled = false;
            trash.SetActive(false);
            PopItemMessageBox(objName);
        }
    }

    public override void ItemInteract(GameObject item, GameObject obj)
    {
        var itemName = item.name;
        itemName = itemName.Substring(0, itemName.Length - ItemManager.Suffix.Length);
        var objName = obj.name;
        var itemComponent = item.GetComponent<Item>();
        if (itemName == trash.name && objName == loudspeaker.name)
        {
            AddStep();
            itemComponent.IsDeath = true;
            trash2.SetActive(true);
            loudspeaker.GetComponentInChildren<Animator>().SetTrigger("Shrink");
            return;
        }

        if (itemName == trash.name && objName == mamason.name)
        {
            itemComponent.IsDeath = true;
            mamasonCom.PlayAnimation("Akimbo");
            GameController.Instance.LevelFail(FailResult.Embarrass, 2f);
        }
    }
}
