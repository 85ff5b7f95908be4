/*
 * Holds the player's sound, effect and vibration switches for the settings message box, persisting
 * each as a 0/1 int in PlayerPrefs and passing sound changes to GameAudioManager. Start builds the
 * commands, registers the object as a binding source and then calls LoadData, which restores saved
 * values or, on first run, turns everything on. Toggle commands flip a property, and each property
 * setter writes its own key plus the SettingConfig marker, so the next LoadData takes the saved
 * path.
 */
using Gravity.DataBinding;
using UnityEngine;
using UnityEngine.EventSystems;

public class GameSettingViewModel : BindableMonoBehaviour
{
    private const string BindingName = "GameSettingViewModel";
    public const string SettingConfigString = "SettingConfig";
    public const string SoundSwitchString = "SoundSwitch";
    public const string EffectSwitchString = "EffectSwitch";
    public const string VibrationSwitchString = "VibrationSwitch";

    #region Data Property
    private bool settingConfig;
    /// <summary>
    /// Marks that settings have been written at least once; any assignment stores true in memory
    /// and in PlayerPrefs, and LoadData uses the stored flag to choose saved values over defaults.
    /// </summary>
    public bool SettingConfig
    {
        get { return settingConfig; }
        set
        {
            settingConfig = true;
            PlayerPrefsSetBool(SettingConfigString, true);
        }
    }

    private bool soundSwitch;
    public bool SoundSwitch
    {
        get { return soundSwitch; }
        set
        {
            // Side effects run only when SetProperty reports a change. Sound and effect audio
            // follow the same value, so turning sound off also writes the effect key; the
            // effectSwitch field itself keeps its current value.
            if (SetProperty(ref soundSwitch, value, SoundSwitchString))
            {
                if (GameAudioManager.Instance)
                {
                    GameAudioManager.Instance.SetSoundSwitch(value);
                    GameAudioManager.Instance.SetEffectSwitch(value);
                }

                PlayerPrefsSetBool(SoundSwitchString, value);
                PlayerPrefsSetBool(EffectSwitchString, value);
                PlayerPrefs.Save();
                SettingConfig = true;
            }
        }
    }

    private bool effectSwitch;
    public bool EffectSwitch
    {
        get { return effectSwitch; }
        set
        {
            // Unlike SoundSwitch, the saving below runs on every assignment, whether or not the
            // value changed.
            SetProperty(ref effectSwitch, value, EffectSwitchString);

            if (GameAudioManager.Instance)
            {
            }

            PlayerPrefsSetBool(EffectSwitchString, value);
            PlayerPrefs.Save();
            SettingConfig = true;
        }
    }

    private bool vibrationSwitch;
    public bool VibrationSwitch
    {
        get { return vibrationSwitch; }
        set
        {
            SetProperty(ref vibrationSwitch, value, VibrationSwitchString);
            PlayerPrefsSetBool(VibrationSwitchString, value);
            PlayerPrefs.Save();
            SettingConfig = true;
        }
    }
    #endregion

    #region Command Property
    public ICommand CloseCommand { get; private set; }
    public ICommand RestoreCommand { get; private set; }
    public ICommand RemoveAdsCommand { get; private set; }
    public ICommand SwitchSoundCommand { get; private set; }
    public ICommand SwitchEffectCommand { get; private set; }
    public ICommand SwitchVibrationCommand { get; private set; }
    #endregion

    protected void Start()
    {
        CloseCommand = new RelayCommand(BackMessagebox);
        RestoreCommand = new RelayCommand(Restore);
        RemoveAdsCommand = new RelayCommand(RemoveAds);
        SwitchSoundCommand = new RelayCommand(SwitchSound);
        SwitchEffectCommand = new RelayCommand(SwitchEffect);
        SwitchVibrationCommand = new RelayCommand(SwitchVibration);
        BindUtility.AddSource(this, BindingName);
        LoadData();
    }

    protected void OnDestroy()
    {
        BindUtility.RemoveSource(this);
    }

    private void SwitchSound()
    {
        PlayButtonAudio();
        SoundSwitch = !SoundSwitch;
    }

    private void SwitchEffect()
    {
        PlayButtonAudio();
        EffectSwitch = !EffectSwitch;
    }

    private void SwitchVibration()
    {
        PlayButtonAudio();
        VibrationSwitch = !VibrationSwitch;
    }

    private void RemoveAds()
    {
        PlayButtonAudio();
    }

    private void Restore()
    {
        PlayButtonAudio();
    }

    private void BackMessagebox()
    {
        PlayButtonAudio();
        // Closes the same box that MainMenuViewModel.OpenSettings opens.
        MessageBoxManager.Instance.Close("SettingMessagebox");
    }

    private void LoadData()
    {
        settingConfig = PlayerPrefsGetBool(SettingConfigString);

        if (settingConfig)
        {
            // Read before SoundSwitch is assigned, because that setter overwrites the effect key
            // with the sound value: with saved sound 1 and effect 0, reading afterwards would load
            // effect as 1.
            bool savedEffectSwitch = PlayerPrefsGetBool(EffectSwitchString);
            SoundSwitch = PlayerPrefsGetBool(SoundSwitchString);
            EffectSwitch = savedEffectSwitch;
            VibrationSwitch = PlayerPrefsGetBool(VibrationSwitchString);
        }
        else
        {
            // First run: SoundSwitch changes from its default false, so its setter fires, and the
            // other two setters run unconditionally, each saving its key and SettingConfig.
            SoundSwitch = true;
            EffectSwitch = true;
            VibrationSwitch = true;
        }
    }

    public static void PlayerPrefsSetBool(string name, bool value)
    {
        PlayerPrefs.SetInt(name, value ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static bool PlayerPrefsGetBool(string name)
    {
        // GetInt returns 0 for a missing key, so any unset switch reads as false.
        return PlayerPrefs.GetInt(name) != 0;
    }

    private void PlayButtonAudio()
    {
        if (GameAudioManager.Instance)
        {
            GameAudioManager.Instance.PlaySingleAudio("Button");
        }
    }
}
