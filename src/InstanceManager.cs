/*
 * Scene-wide lookup point for the menu view models and related objects assigned in the Inspector;
 * other code reaches them through Instance, as LevelViewModel does to call levelBegin.
 */
using UnityEngine;

/// <summary>
/// 实例管理
/// </summary>
public class InstanceManager : MonoBehaviour
{
    public bool isMainMenu;

    [Header("EventSystem")]
    public GameObject eventSystem;

    [Header("MainMenu Animator")]
    public Animator mainMenuAnimator;

    #region Instance
    [Header("Instance")]
    public MainMenuViewModel mainMenu;
    
    public LevelBeginViewModel levelBegin;

    public PreviewViewModel preview;

    public InGameViewModel inGameModel;

    public LevelOverViewModel levelOverViewModel;

    public GameObject performance;
    #endregion

    private static InstanceManager instance = null;
    public static InstanceManager Instance
    {
        get
        {
            // Awake normally sets the reference; before that, or after OnDestroy clears it, the
            // getter searches the scene and can still return null.
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType<InstanceManager>();
            }

            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }
}
