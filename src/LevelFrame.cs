using System.Collections;
using Gravity.DontDance;
using UnityEngine;

/// <summary>
/// Base of the puzzle levels (Level1..Level26). The scene serializes the level's objects; the
/// player clicks them (ClickInteract) and drops bag items on them (ItemInteract). Each successful
/// move is a step (AddStep); reaching maxStep wins the level.
/// </summary>
public class LevelFrame : MonoBehaviour
{
    public static LevelFrame Instance { get; private set; }

    public int currentLevel;
    public int currentStep;
    public int maxStep;

    /// <summary>
    /// When false, clicking the loudspeaker gets xiaoMing beaten by the aunties.
    /// </summary>
    public bool canClickLoudSpeaker;

    public GameObject loudspeaker;
    public GameObject xiaoMing0;
    public GameObject mamason;
    public GameObject ending;

    protected Mamason mamasonCom;

    void Awake()
    {
        Instance = this;
        OnAwake();
    }

    protected virtual void OnAwake()
    {
        currentStep = 0;
        if (mamason != null)
        {
            mamasonCom = mamason.GetComponent<Mamason>();
        }
        GameController.Instance.LevelStart();
    }

    public virtual void ClickInteract(GameObject obj)
    {
        if (obj.name != loudspeaker.name || canClickLoudSpeaker)
        {
            return;
        }

        xiaoMing0.SetActive(true);
        PlaySound("Beat", 0.5f);
        StartCoroutine(ActionOfXM(0.5f, xiaoMing0, "Hurt"));
        GameController.Instance.LevelFail(FailResult.CoverFace, 2f);
    }

    public virtual void ItemInteract(GameObject item, GameObject obj)
    {
    }

    /// <summary>
    /// Whether a dragged item may target this object: any scene object, but not another bag item.
    /// </summary>
    public bool CheckObjInteract(string objName)
    {
        return !ItemManager.Instance.Contains(objName);
    }

    protected void AddStep()
    {
        currentStep++;
        if (currentStep >= maxStep)
        {
            GameController.Instance.LevelSuccess(SuccessResult.Normal);
        }
    }

    /// <summary>
    /// Shows the picked item, unlocks it in the gallery and puts it in the bag.
    /// </summary>
    public void PopItemMessageBox(string itemName)
    {
        var args = new MessageBoxManager.MessageBoxArgs { resultCallback = (r) => { } };
        var data = GameDataSet.Instance.GetItemDataById(GameDataSet.Instance.GetItemIdByName(itemName));
        if (data != null)
        {
            args.iconObjectName = data.chineseName;
            args.iconObjectDesc = data.description;
            args.iconName = data.iconName;
            ClientService.Instance.ServerService.UnlockPop(data.itemID);
        }
        MessageBoxManager.Instance.Open("ItemMessagebox", args);
        ItemManager.Instance.AddItem(itemName);
    }

    protected void PlaySound(string name, float delay = 0f)
    {
        StartCoroutine(Delay(delay, () => GameAudioManager.SingleAudio(name)));
    }

    /// <summary>
    /// Stops the band's music.
    /// </summary>
    protected void CloseSound(float delay = 0f)
    {
        StartCoroutine(Delay(delay, () =>
        {
            if (GameAudioManager.Instance)
            {
                GameAudioManager.Instance.CloseLoopBgm();
            }
        }));
    }

    protected void TurnOverBrick(GameObject brick)
    {
        brick.GetComponent<Collider2D>().enabled = false;
        brick.transform.localRotation = Quaternion.Euler(0, 0, 90);
    }

    protected IEnumerator ActionOfXM(float delay, GameObject target, string trigger)
    {
        yield return new WaitForSeconds(delay);
        target.GetComponentInChildren<Animator>().SetTrigger(trigger);
    }

    IEnumerator Delay(float delay, System.Action action)
    {
        yield return new WaitForSeconds(delay);
        action();
    }
}
