/*
 * Handles the back key at the top level. When neither the screen manager nor an open message box
 * takes the key, it asks the platform service provider to exit the game and shows the "exit_game"
 * ad. The provider's callbacks then either quit the application or open the quit message box, and
 * both clear the flag that blocks repeated exit requests.
 */
using UnityEngine;

public class MenuAd: MonoBehaviour
{
    private static MenuAd instance;
    /// <summary>
    /// Set by GameExit and cleared by either provider callback, so repeated back presses send only
    /// one exit request while one is outstanding.
    /// </summary>
    internal bool pressEscapeKey;
    Gravity.Platform.ServiceProviderManager providerManager;

    public static MenuAd Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(MenuAd)) as MenuAd;
            }
            return instance;
        }
    }

    void Start()
    {
        providerManager = Gravity.Platform.ServiceProviderManager.Instance;

        if (providerManager != null)
        {
            providerManager.OnGameExitComplete += OnGameExitComplete;
            providerManager.OnShowGameExitComplete += OnShowGameExitComplete;
        }
    }

    void OnDestroy()
    {
        if (providerManager != null)
        {
            providerManager.OnGameExitComplete -= OnGameExitComplete;
            providerManager.OnShowGameExitComplete -= OnShowGameExitComplete;
        }
    }

    void OnGameExitComplete(bool isExit)
    {
        if (isExit)
        {
            Application.Quit();
        }
        pressEscapeKey = false;
    }
    void OnShowGameExitComplete()
    {
        pressEscapeKey = false;
        MessageBoxManager.Instance.Open("QuitMessagebox", new MessageBoxManager.MessageBoxArgs());
    }

    void Update()
    {
        // The back key first serves the open message box or goes back one screen; only then does it exit.
        bool boxOpen = Input.GetKeyDown(KeyCode.Escape) && MessageBoxManager.Instance.MsgboxNameStack.Count > 0;
        // OnExecutePhysicExit is evaluated first, so the screen manager sees every back press,
        // even while a message box is open.
        if (Input.GetKeyDown(KeyCode.Escape) && (ScreenManagerEx.Instance.OnExecutePhysicExit() || boxOpen))
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Escape) && pressEscapeKey == false)
        {
            GameExit();
            OpenSplash();
        }
    }

    void OpenSplash()
    {
        AdvertisementManager.Instance.ShowImmediately("exit_game", AdsType.None);
    }

    public void CloseSplash()
    {
        AdvertisementManager.Instance.CloseImmediately("exit_game");
    }

    void GameExit()
    {
        Gravity.Platform.ServiceProviderManager.Instance.ExitGame();
        // The flag is set after the request is made and stays set until the provider answers
        // through one of the two callbacks.
        pressEscapeKey = true;
    }
}
