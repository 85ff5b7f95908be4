/*
 * Scripts level 15, where rockets are fed to the loudspeaker one at a time. Clicking a rocket
 * stores it as an item. Clicking the second grass patch or the crevice reveals another rocket,
 * while clicking the first grass patch reveals gaiLun and fails the level. Each rocket dropped on
 * the loudspeaker shows the next entry of rockets, chosen by index, and the fourth launches the
 * loudspeaker upward. index is the only state kept between drops and is reset to 0 in OnAwake.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Level15 : LevelFrame
{
    [Space(15f)] public GameObject grass;
    public GameObject grass2;
    public GameObject rocket;
    public GameObject rocket2;
    public GameObject rocket3;
    public GameObject rocket4;
    public GameObject crevice;
    public GameObject xiaoMing;
    public GameObject xiaoMing2;
    public GameObject gaiLun;
    public Transform[] rockets;
    /// <summary>
    /// Counts the rockets attached so far and selects the next rockets element to show.
    /// </summary>
    private int index = 0;

    protected override void OnAwake()
    {
        base.OnAwake();
        currentLevel = 15;
        this.index = 0;
    }

    public override void ClickInteract(GameObject obj)
    {
        base.ClickInteract(obj);
        var objName = obj.name;
        if (objName == rocket.name && !ItemManager.Instance.IsGridsFull())
        {
            // Each pickup adds a step, and each drop on the loudspeaker adds another.
            AddStep();
            obj.SetActive(false);
            PopItemMessageBox(objName);
            return;
        }

        if (objName == grass.name)
        {
            PlaySound("Grass");
            obj.GetComponent<Collider2D>().enabled = false;
            obj.transform.GetChild(0).gameObject.SetActive(false);
            obj.transform.GetChild(1).gameObject.SetActive(true);
            gaiLun.SetActive(true);
            xiaoMing2.SetActive(true);
            StartCoroutine(ActionOfXM(1f, xiaoMing2, "Shock"));
            PlaySound("Hey", 0.8f);
            var sequence = DOTween.Sequence();
            sequence.AppendInterval(0.5f);
            // gaiLun fades to full opacity between 0.5 and 1 s. At 1 s xiaoMing2 is set back to
            // zero rotation, the same moment its Shock action starts.
            sequence.Append(gaiLun.GetComponent<SpriteRenderer>().DOFade(1f, 0.5f).SetEase(Ease.Linear));
            sequence.InsertCallback(1f,
                () => xiaoMing2.transform.rotation = Quaternion.Euler(0, 0, 0));
            GameController.Instance.LevelFail(FailResult.Normall, 2f);

            return;
        }

        if (objName == grass2.name)
        {
            PlaySound("Grass");
            obj.GetComponent<Collider2D>().enabled = false;
            rocket4.SetActive(true);
            obj.transform.GetChild(0).gameObject.SetActive(false);
            obj.transform.GetChild(1).gameObject.SetActive(true);
            return;
        }

        if (objName == crevice.name)
        {
            obj.GetComponent<Collider2D>().enabled = false;
            crevice.transform.GetChild(0).gameObject.SetActive(false);
            crevice.transform.GetChild(1).gameObject.SetActive(true);
            rocket3.SetActive(true);
        }
    }

    public override void ItemInteract(GameObject item, GameObject obj)
    {
        var itemName = item.name;
        itemName = itemName.Substring(0, itemName.Length - ItemManager.Suffix.Length);
        var objName = obj.name;
        var itemComponent = item.GetComponent<Item>();
        if (itemName == rocket.name && objName == loudspeaker.name)
        {
            AddStep();
            itemComponent.IsDeath = true;
            // index picks which attached rocket is shown; for example, the third drop shows
            // rockets[2] and leaves index at 3.
            rockets[index].gameObject.SetActive(true);
            index++;
            if (index == 4)
            {
                var sequence = DOTween.Sequence();
                sequence.AppendInterval(0.3f);
                // The loudspeaker rises to world y 14 from 0.3 s to 1.3 s. TouchHead starts at 1 s
                // during the climb, and the Rocket sound is given 0.3 to match the takeoff.
                sequence.Append(loudspeaker.transform.DOMoveY(14f, 1f).SetEase(Ease.OutSine));
                sequence.InsertCallback(1, () => mamasonCom.PlayAnimation("TouchHead"));
                PlaySound("Rocket", 0.3f);
            }
        }
    }
}
