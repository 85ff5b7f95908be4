/*
 * Holds the page index of the help dialog and the commands that close it and step through its
 * pages. LevelOverViewModel.PopHelp opens the dialog and calls Init to show page 0, and the left
 * and right steps move ImageIndex by one and clamp it to 0..3.
 */
using Gravity.DataBinding;
using UnityEngine;

public class HelpBoxViewModel : BindableMonoBehaviour
{
    private const string BindingName = "HelpBoxViewModel";

    private static HelpBoxViewModel instance;

    /// <summary>
    /// Uses the same lazy scene lookup as ClueBoxViewModel.Instance; it is null when no
    /// HelpBoxViewModel is in the scene.
    /// </summary>
    public static HelpBoxViewModel Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(HelpBoxViewModel)) as HelpBoxViewModel;
            }
            return instance;
        }
    }

    public HelpBoxViewModel()
    {

    }

    public ICommand ConfirmCommand { get; private set; }
    public ICommand ClickLeftCommand { get; private set; }
    public ICommand ClickRightCommand { get; private set; }

    private int imageIndex;
    public int ImageIndex
    {
        get
        {
            return imageIndex;
        }
        set
        {
            SetProperty(ref imageIndex, value, "ImageIndex");
        }
    }

    void Start()
    {
        ConfirmCommand = new RelayCommand(Comfirm);
        ClickLeftCommand = new RelayCommand(ClickLeft);
        ClickRightCommand = new RelayCommand(ClickRight);

        BindUtility.AddSource(this, BindingName);
    }

    void OnDestroy()
    {
        BindUtility.RemoveSource(this);
    }

    public void Init()
    {
        ImageIndex = 0;
    }

    private void Comfirm()
    {
        MessageBoxManager.Instance.Close("HelpMessagebox", true);
        PlayAudio("Button");
    }

    /// <summary>
    /// The decrement goes through the setter before the clamp, so at page 0 the property briefly
    /// holds -1 and is then set back to 0; ClickRight does the same at 3 with 4.
    /// </summary>
    private void ClickLeft()
    {
        ImageIndex--;
        ImageIndex = Mathf.Clamp(ImageIndex, 0, 3);
        Debug.Log(ImageIndex);
    }

    private void ClickRight()
    {
        ImageIndex++;
        ImageIndex = Mathf.Clamp(ImageIndex, 0, 3);
        Debug.Log(ImageIndex);
    }

    private void PlayAudio(string audioName)
    {
        GameAudioManager.SingleAudio(audioName);
    }
}
