/*
 * Quit confirmation view model. Quit exits the application; Cancel clears MenuAd's escape-key
 * flag, closes its splash and closes the quit message box.
 */
using UnityEngine;
using Gravity.DataBinding;
using Gravity.DataBinding.NetGUI;
using UnityEngine.SceneManagement;

public class QuitMessageViewModel : BindableMonoBehaviour
{
    private const string BindingName = "QuitMessageViewModel";
    public ICommand QuitCommand
    {
        get;
        private set;
    }

    public ICommand CancelCommand
    {
        get;
        private set;
    }

    void Start()
    {
        QuitCommand = new RelayCommand(Quit);
        CancelCommand = new RelayCommand(Cancel);
        BindUtility.AddSource(this, QuitMessageViewModel.BindingName);
    }

    void OnDestroy()
    {
        BindUtility.RemoveSource(this);
    }

    void Quit()
    {
        // Application.Quit has no effect when running inside the Unity editor.
        Application.Quit();
    }

    void Cancel()
    {
        MenuAd.Instance.pressEscapeKey = false;
        MenuAd.Instance.CloseSplash();
        MessageBoxManager.Instance.Close("QuitMessagebox", true);
    }

}
