/*
 * Backs the in-game screen: menu and clue buttons, lens-switch arrows and an ad-ready flag.
 * InitLens stores the current lens and the lens count. Each switch command moves the sequence
 * number, asks LevelManager to shift, and then lets CheckLens recompute which end flag is set.
 * IsReadyAD is computed on every read, so CheckAdIsReady, which the clue dialog calls on close,
 * raises its change notice to make bindings read it again.
 */
using Gravity.DataBinding;
using UnityEngine;
using Gravity.DontDance;

public class InGameViewModel : BindableMonoBehaviour
{
    private const string BindingName = "InGameViewModel";

    public ICommand MenuCommand { get; private set; }
    public ICommand ClueCommand { get; private set; }
    public ICommand ToLeftSwitchCommand { get; private set; }
    public ICommand ToRightSwitchCommand { get; private set; }

    private bool isHasMultiLens;
    public bool IsHasMultiLens
    {
        get
        {
            return isHasMultiLens;
        }
        set
        {
            SetProperty(ref isHasMultiLens, value, "IsHasMultiLens");
        }
    }

    private bool isFarLeft = false;
    public bool IsFarLeft
    {
        get
        {
            return isFarLeft;
        }
        set
        {
            SetProperty(ref isFarLeft, value, "IsFarLeft");
        }
    }

    private bool isFarRight = false;
    public bool IsFarRight
    {
        get
        {
            return isFarRight;
        }
        set
        {
            SetProperty(ref isFarRight, value, "IsFarRight");
        }
    }

    /// <summary>
    /// Derived from the selected level and raises no notice of its own, so bindings only see a new
    /// value when they read it again.
    /// </summary>
    public string CurLevel
    {
        get
        {
            return GameController.Instance.selectedLevelData.levelId.ToString();
        }
    }

    /// <summary>
    /// False with no network or when no GetClue ad item is configured; otherwise
    /// AdvertisementManager reports whether that ad scene has a reward video.
    /// </summary>
    public bool IsReadyAD
    {
        get
        {
            switch (Application.internetReachability)
            {
                case NetworkReachability.NotReachable:
                    return false;
            }

            var adItem = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.GetClue);
            if (adItem != null)
            {
                return AdvertisementManager.Instance.IsRewardVideoAvailable(adItem.AdSceneID);
            }

            return false;
        }
    }

    void Start()
    {
        MenuCommand = new RelayCommand(PopMenu);
        ClueCommand = new RelayCommand(PopClue);
        ToLeftSwitchCommand = new RelayCommand(ToLeftSwitchLens);
        ToRightSwitchCommand = new RelayCommand(ToRightSwitchLens);

        BindUtility.AddSource(this, BindingName);
    }

    void OnDestroy()
    {
        BindUtility.RemoveSource(this);
    }
    

    private void PopMenu()
    {
        MessageBoxManager.Instance.Open("MenuMessagebox", new MessageBoxManager.MessageBoxArgs());
        GameAudioManager.Instance.PlaySingleAudio("Button");
    }

    /// <summary>
    /// Opens the clue dialog and then calls UnlockClue, so ClueBoxViewModel.Instance must be
    /// findable here; the clue index only advances if a clue was revealed since the last advance.
    /// </summary>
    private void PopClue()
    {
        AnalyticsManager.Instance.SendEvent("Game_Tishi");

        MessageBoxManager.Instance.Open("ClueMessagebox", new MessageBoxManager.MessageBoxArgs());
        ClueBoxViewModel.Instance.UnlockClue();
        GameAudioManager.Instance.PlaySingleAudio("Button");
    }

    /// <summary>
    /// CheckLens treats 1 and maxLensNum as the two ends of this sequence number.
    /// </summary>
    private int curLensSeq;
    private int maxLensNum;

    /// <summary>
    /// A single lens hides the switch state; with zero or fewer lenses IsHasMultiLens keeps its old
    /// value and the end flags stay untouched.
    /// </summary>
    public void InitLens (int initIndex, int maxIndex)
    {
        curLensSeq = initIndex;
        maxLensNum = maxIndex;

        if (maxLensNum == 1)
        {
            IsHasMultiLens = false;
        }
        else if(maxLensNum > 1)
        {
            IsHasMultiLens = true;
            CheckLens();
        }
    }

    /// <summary>
    /// A left switch raises the sequence and a right switch lowers it; neither clamps it, and only
    /// the end flags from CheckLens mark the limits.
    /// </summary>
    private void ToLeftSwitchLens()
    {
        curLensSeq++;
        LevelManager.Instance.LeftShift();
        CheckLens();
    }

    private void ToRightSwitchLens()
    {
        curLensSeq--;
        LevelManager.Instance.RightShift();
        CheckLens();
    }

    /// <summary>
    /// Example with maxLensNum 3: sequence 1 sets IsFarRight, 2 clears both flags, and 3 or more
    /// sets IsFarLeft. A sequence below 1 matches no branch and leaves both flags as they were.
    /// </summary>
    private void CheckLens()
    {
        if (maxLensNum <= 1) return;

        if (curLensSeq == 1)
        {
            IsFarLeft = false;
            IsFarRight = true;
        }
        else if(curLensSeq < maxLensNum && curLensSeq > 1)
        {
            IsFarLeft = false;
            IsFarRight = false;
        }
        else if(curLensSeq >= maxLensNum)
        {
            IsFarLeft = true;
            IsFarRight = false;
        }
    }
    public void CheckAdIsReady()
    {
        NotifyPropertyChanged(nameof(IsReadyAD));
    }
}
