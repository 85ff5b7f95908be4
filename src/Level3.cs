/*
 * Runs the third level's puzzle by matching clicked objects and dropped inventory items against
 * scene objects by GameObject name. Each match either advances progress with AddStep or ends the
 * level through GameController.LevelFail. The progressing path is: click the trash to reveal the
 * bone, pick the bone into the inventory, then drop it on the loudspeaker, which plays KnockDown.
 * Clicking the dog, or giving the bone to the dog or to xiaoMing, fails the level. The reaction is
 * either ShockByDog or dog2 running in.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Level 3
/// 点击狗，狗叫、动画，一名小孩乐队触发动画（轻微动），关卡失败
/// 点击骨头，骨头消失，获取骨头到物品栏
/// </summary>
public class Level3 : LevelFrame
{
    [Space(15)] public GameObject trash;
    public GameObject bone;
    public GameObject bone2;
    public GameObject dog;
    public GameObject dog2;
    public GameObject bang;
    public GameObject xiaoMing;
    public GameObject xiaoMing2;

    protected override void OnAwake()
    {
        base.OnAwake();
        currentLevel = 3;
    }

    public override void ClickInteract(GameObject obj)
    {
        base.ClickInteract(obj);
        var objName = obj.name;
        if (objName == trash.name)
        {
            // Disabling the collider stops the trash being clicked again, so its move and rotate
            // tweens, the bone reveal and the AddStep all happen once.
            obj.GetComponent<Collider2D>().enabled = false;
            trash.transform.DOLocalMove(new Vector3(13, 2.2f, 0), 0.1f);
            trash.transform.DOLocalRotate(new Vector3(0, 0, 80), 0.1f);
            bone.SetActive(true);
            AddStep();
        }
        else if (objName == bone.name && !ItemManager.Instance.IsGridsFull())
        {
            // Reached only when the inventory grid has room; with a full grid the bone stays
            // active and can still be taken later.
            bone.SetActive(false);
            PopItemMessageBox(objName);
            AddStep();
        }
        else if (objName == dog.name)
        {
            ShockByDog();
            PlaySound("Dog",0.5f);
            GameController.Instance.LevelFail(FailResult.Chase, 2);
        }
        else if (objName == loudspeaker.name)
        {
            xiaoMing.SetActive(false);
        }
    }

    public override void ItemInteract(GameObject item, GameObject obj)
    {
        var itemName = item.name;
        // Inventory item names are the scene object's name followed by ItemManager.Suffix. Cutting
        // Suffix.Length characters off the end gives the name compared below, so a bone item
        // equals bone.name. The cut is by length only and the suffix text is not checked.
        itemName = itemName.Substring(0, itemName.Length - ItemManager.Suffix.Length);
        var objName = obj.name;
        var itemModel = item.GetComponent<Item>();
        if (itemName == bone.name && objName == dog.name)
        {
            itemModel.IsDeath = true;
            ShockByDog();
            PlaySound("Dog",0.5f);
            GameController.Instance.LevelFail(FailResult.Chase);
        }
        else if(itemName == bone.name && objName == xiaoMing.name)
        {
            itemModel.IsDeath = true;
            GameController.Instance.LevelFail(FailResult.Chase);
            // dog2 is enabled and slides to local x 5.1 over 0.5 s, while xiaoMing runs the
            // "Shock" action.
            dog2.SetActive(true);
            dog2.transform.DOLocalMoveX(5.1f, 0.5f);
            PlaySound("Dog",0.2f);
            StartCoroutine(ActionOfXM(1, xiaoMing,"Shock"));

        }
        else if (itemName == bone.name && objName == loudspeaker.name)
        {
            itemModel.IsDeath = true;
            AddStep();
            KnockDown();
            PlaySound("Dog",0.3f);
        }
    }

    private void KnockDown()
    {
        PlaySound("Hit", 0);
        bone2.SetActive(true);
        // Swaps which of the dog's child sprites is visible: child 0 off, child 2 on.
        dog.transform.GetChild(0).gameObject.SetActive(false);
        dog.transform.GetChild(2).gameObject.SetActive(true);
        var sequence = DOTween.Sequence();
        // Timeline: the dog runs to x = -7 over 1.5 s, which sets the sequence length. At 0.3 s
        // the loudspeaker tips to 90° in 0.1 s, and the callback shows bang, hides bone2, enables
        // dog child 3 and stops the music. bang then fades out from 1.0 s to 1.5 s.
        sequence.Append(dog.transform.DOMoveX(-7, 1.5f).SetEase(Ease.Linear));
        sequence.Insert(0.3f, loudspeaker.transform.DORotate(new Vector3(0, 0, 90), 0.1f));
        sequence.InsertCallback(0.3f,() =>
        {
            bang.SetActive(true);
            bone2.SetActive(false);
            dog.transform.GetChild(3).gameObject.SetActive(true);
            CloseSound();
        });
        sequence.Insert(1f, bang.GetComponent<SpriteRenderer>().DOFade(0, 0.5f));
    }

    public void ShockByDog()
    {
        StartCoroutine(ActionOfXM(1, xiaoMing2, "Shock"));
        var sequence = DOTween.Sequence();
        // The 1 s interval gives the sequence its length, so the callbacks inserted at 0.5 s and 1
        // s both fire. First the dog's child 0 is swapped for child 1, then xiaoMing2 is turned
        // 180° about Y.
        sequence.AppendInterval(1);
        sequence.InsertCallback(0.5f,() =>
        {
            dog.transform.GetChild(0).gameObject.SetActive(false);
            dog.transform.GetChild(1).gameObject.SetActive(true);
        });
        sequence.InsertCallback(1,() =>
        {
            xiaoMing2.transform.rotation = Quaternion.Euler(0, 180, 0);
        });
    }
}
