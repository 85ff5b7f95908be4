/*
 * Runs the sixth level: clicking either crevice swaps its sprite and reveals a red button.
 * Clicking the pot slides it aside and reveals the green button. A red button fails the level and,
 * after a delay, sets the loudspeaker animator's "Louder" trigger. The green button instead adds a
 * step, calls MoveMainLen and stops the music.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Level 6
///两个裂缝，一个花盆
///点击裂缝出现按钮，点击该按钮关卡失败
///点击花盆，出现按钮，按钮表示乐队可以停下
/// </summary>
public class Level6 : LevelFrame
{
    [Space(15)] public GameObject crevice1;
    public GameObject crevice2;
    
    public GameObject button_R1;
    public GameObject button_R2;
    public GameObject button_G;
    
    public GameObject pot;

    private int clickBaoAn;

    protected override void OnAwake()
    {
        currentLevel = 6;
        base.OnAwake();
    }

    public override void ClickInteract(GameObject obj)
    {
        base.ClickInteract(obj);
        var objName = obj.name;
        if(objName == crevice1.name)
        {
            crevice1.transform.GetChild(0).gameObject.SetActive(false);
            crevice1.transform.GetChild(1).gameObject.SetActive(true);
            button_R1.SetActive(true);
        
        }
        else if(objName == crevice2.name)
        {
            crevice2.transform.GetChild(0).gameObject.SetActive(false);
            crevice2.transform.GetChild(1).gameObject.SetActive(true);
            button_R2.SetActive(true);
        }
        else if(objName == pot.name)
        {
            AddStep();
            // The collider is turned off so the pot's slide to local x 10.3 and its AddStep happen
            // once.
            pot.GetComponent<Collider2D>().enabled = false;
            pot.transform.DOLocalMoveX(10.3f, 0.5f);
            button_G.SetActive(true);
        }
        else if(objName == button_R1.name)
        {
            // The "Louder" trigger fires 0.3 s later from a sequence callback, while LevelFail is
            // called at once.
            var sequence = DOTween.Sequence();
            sequence.AppendInterval(0.3f);
            sequence.AppendCallback(() =>
            {
                loudspeaker.GetComponentInChildren<Animator>().SetTrigger("Louder");
            });
            GameController.Instance.LevelFail(FailResult.Normall);
        }
        else if(objName == button_R2.name)
        {
            // Same as the first red button, except MoveMainLen is called first and the "Louder"
            // trigger waits 1 s.
            LevelManager.Instance.MoveMainLen();
                var sequence = DOTween.Sequence();
            sequence.AppendInterval(1f);
            sequence.AppendCallback(() =>
            {
                loudspeaker.GetComponentInChildren<Animator>().SetTrigger("Louder");
            });
            GameController.Instance.LevelFail(FailResult.Normall);
        }
        else if(objName == button_G.name)
        {
            // Counterpart to the red buttons: adds a step and calls MoveMainLen. It then passes 1f
            // to both CloseSound and the "Turnoff" sound instead of failing.
            AddStep();
            LevelManager.Instance.MoveMainLen();
            CloseSound(1f);
            PlaySound("Turnoff", 1f);
        }
    }

    public override void ItemInteract(GameObject item, GameObject obj)
    {
        var itemName = item.name;
        itemName = itemName.Substring(0, itemName.Length - ItemManager.Suffix.Length);
        var objName = obj.name;
        var itemModel = item.GetComponent<Item>();

    }
}
