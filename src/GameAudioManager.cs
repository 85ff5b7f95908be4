/*
 * Keeps the game's named audio sources in one place and plays, stops, mutes and fades them. Awake
 * indexes each child AudioSource by its GameObject name into a dictionary of lists, and every
 * play, stop and fade call looks the name up there. Background music is tracked in loopBgm, and in
 * pendingBgm while a crossfade runs; the sound switch mutes only those two sources, while the
 * effect switch mutes every other unit. Switches and volumes are loaded from PlayerPrefs in Start
 * and written back when the bindable properties change. Volume ramps are coroutines timed with
 * Time.realtimeSinceStartup, while their waits use WaitForSeconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Gravity.DataBinding;

public class GameAudioManager : BindableMonoBehaviour
{
    /// <summary>
    /// One playable instance of a named sound. The first unit in each list is the child found in
    /// Awake; any further units are clones made by PlayMultipleAudio. owner is set when
    /// PlayMultipleAudio uses the unit and is compared by reference in StopMultipleAudio.
    /// </summary>
    [System.Serializable]
    public class MultipleAudioUnit
    {
        public string audioName;
        public AudioSource audio;
        internal object owner;
    }

    /// <summary>
    /// Folders scanned by OutputAudioEnum; Directory.GetFiles resolves these relative paths against
    /// the process working directory.
    /// </summary>
    private const string commonPath = "Assets/Audio/Common";
    private const string inGamePath = "Assets/Audio/InGameAudio";
    private const string mainMenuPath = "Assets/Audio/MainMenuAudio";

    /// <summary>
    /// Each string is both the PlayerPrefs key and the property name passed to SetProperty for
    /// change notification.
    /// </summary>
    public const string SoundSwitchString = "SoundSwitch";
    public const string EffectSwitchString = "EffectSwitch";
    public const string SoundVolumeString = "SoundVolume";
    public const string EffectVolumeString = "EffectVolume";
    /// <summary>
    /// Static, so the stored position and clip name outlive this component; StoreBgmState writes
    /// them and RestoreBgmState reads them.
    /// </summary>
    public static float bgmPlayTime = 0f;
    /// <summary>
    /// Seconds used by both OpenLoopBgm and CloseLoopBgm for their fades.
    /// </summary>
    public static float bgmFadeInTime = 2f;
    /// <summary>
    /// Upper bound on the units per name in PlayMultipleAudio. With 10, once ten units of one sound
    /// are all playing, an eleventh request is dropped silently.
    /// </summary>
    public int maxAudioCount = 10;
    public static string previousBgm = null;
    public GameObject baseAudioPrefab;
    /// <summary>
    /// Target volume that XIn, XInOut, XFadeOutIn and LoopXFadeOutIn ramp up to, and the volume
    /// XOut leaves on a source after stopping it.
    /// </summary>
    public float maxSfxVolume;
    public bool autoPlayBgm = true;
    /// <summary>
    /// Current background music; replaced by the destination source when a crossfade started by
    /// FadeBgm or LoopFadeBgm completes.
    /// </summary>
    public AudioSource loopBgm;
    public bool enableMultipleAudio;



    /// <summary>
    /// Handle of the running LoopXFadeOutIn cycle, kept so LoopFadeBgm and CloseLoopBgm can stop
    /// it. Each cycle stores its successor here, so stopping the handle ends the chain.
    /// </summary>
    private Coroutine loopFadeTask = null;
    /// <summary>
    /// Set only by SetEffectSwitch to the inverse of its argument; the play methods that check it
    /// return without starting anything.
    /// </summary>
    private bool isSoundMute;
    private bool soundSwitch = true;
    private bool effectSwitch = true;
    /// <summary>
    /// Loaded in InitSetting with a default of 1. effectVolume is applied only by PlaySingleAudio.
    /// </summary>
    private float soundVolume;
    private float effectVolume;
    public float EffectVolume
    {
        get { return effectVolume; }
        set
        {
            // Persisted only when SetProperty returns true, so assigning the value it already
            // holds writes nothing.
            if (SetProperty(ref effectVolume, value, EffectVolumeString))
            {
                PlayerPrefs.SetFloat(EffectVolumeString, value);
                PlayerPrefs.Save();
            }
        }
    }

    public float SoundVolume
    {
        get { return soundVolume; }
        set
        {
            if (SetProperty(ref soundVolume, value, SoundVolumeString))
            {
                // The new music volume reaches loopBgm and pendingBgm at once; EffectVolume has no
                // matching push to sources that are already playing.
                SetSoundVolume(value);
                PlayerPrefs.SetFloat(SoundVolumeString, value);
                PlayerPrefs.Save();
            }
        }
    }

    public bool SoundSwitch
    {
        get { return soundSwitch; }
        set
        {
            if (SetProperty(ref soundSwitch, value,SoundSwitchString))
            {
                SetSoundSwitch(value);
                PlayerPrefsSetBool(SoundSwitchString, value);
                PlayerPrefs.Save();
            }
        }
    }

    public bool EffectSwitch
    {
        get { return effectSwitch; }
        set
        {
            if (SetProperty(ref effectSwitch, value,EffectSwitchString))
            {
                SetEffectSwitch(value);
                PlayerPrefsSetBool(EffectSwitchString, value);
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// Created in Start, so both are null before Start runs. Each toggles the matching property,
    /// whose setter applies and saves the change.
    /// </summary>
    public ICommand SoundSwitchCommand { get; private set; }
    public ICommand EffectSwitchCommand { get; private set; }

    public AudioUsage currentUsage;
    
    //在场景加载完后自动播放的音频资源
    public List<AudioSource> autoAudioList;

    /// <summary>
    /// Keyed by child GameObject name. Each list starts with one unit from Awake, and
    /// PlayMultipleAudio may append more; lists never shrink.
    /// </summary>
    private Dictionary<string, List<MultipleAudioUnit>> mutipleAudioDictionary;
    
    private static GameAudioManager instance;
    private static bool init = false;
    /// <summary>
    /// Searches the scene only while no instance is set and init is false. init stops repeated
    /// FindObjectOfType calls when no manager exists, until OnDisable resets both fields.
    /// </summary>
    public static GameAudioManager Instance
    {
        get
        {
            if (!instance && !init)
            {
                instance = FindObjectOfType(typeof(GameAudioManager)) as GameAudioManager;

                init = true;
            }
            return instance;
        }
    }


    /// <summary>
    /// Every direct child must carry an AudioSource, since playOnAwake is written without a null
    /// check. When two children share a name, only the first is indexed. playOnAwake is cleared so
    /// a child sounds only when one of the play methods asks for it.
    /// </summary>
    void Awake()
    {
        mutipleAudioDictionary = new Dictionary<string, List<MultipleAudioUnit>>();
        foreach (Transform item in transform)
        {
            var unit = new MultipleAudioUnit();
            unit.audioName = item.name;
            unit.audio = item.GetComponent<AudioSource>();
            unit.audio.playOnAwake = false;
            if (!mutipleAudioDictionary.ContainsKey(unit.audioName))
            {
                mutipleAudioDictionary.Add(unit.audioName, new List<MultipleAudioUnit>() { unit });
            }
        }
        instance = this;
    }

    void OnEnable()
    {
        // On the first enable this runs before Start, so soundSwitch and effectSwitch still hold
        // their initial true values instead of the persisted ones. UpdateSoundSetting then mutes
        // loopBgm according to the stored switch.
        if (soundSwitch && loopBgm != null && !loopBgm.isPlaying && autoPlayBgm) loopBgm.Play();
        if (effectSwitch && autoAudioList != null && autoAudioList.Count > 0)
        {
            foreach (var item in autoAudioList)
            {
                item.Play();
            }
        }
        UpdateSoundSetting();
    }

    /// <summary>
    /// Loads and applies the persisted settings, creates the commands, then registers this object
    /// with BindUtility under the name "GameAudioManager"; OnDestroy removes the registration.
    /// </summary>
    void Start()
    {
        UpdateSoundSetting();
        InitSetting();
        SoundSwitchCommand = new RelayCommand(SwitchSoundAction);
        EffectSwitchCommand = new RelayCommand(SwitchEffectAction);
        BindUtility.AddSource(this, "GameAudioManager");
        
    }

    /// <summary>
    /// Clears the singleton. Awake does not run again when the object is re-enabled, so the next
    /// Instance read finds it through FindObjectOfType.
    /// </summary>
    void OnDisable()
    {
        instance = null;
        init = false;
    }

    void OnDestroy()
    {
        BindUtility.RemoveSource(this);
    }

    void SwitchSoundAction()
    {
        SoundSwitch = !SoundSwitch;
    }

    void SwitchEffectAction()
    {
        EffectSwitch = !EffectSwitch;
    }

    /// <summary>
    /// Unpauses loopBgm only when the stored sound switch leaves it unmuted.
    /// </summary>
    private void ResumeAudioPlay()
    {
        if (loopBgm != null && !UpdateSoundSetting())
        {
            loopBgm.UnPause();
        }
    }

    /// <summary>
    /// Writes the backing fields directly instead of going through the property setters, so nothing
    /// is saved back here. NotifyAllPropertiesChanged then lets bound views read the loaded values.
    /// A missing switch key reads as on.
    /// </summary>
    private void InitSetting()
    {
        effectVolume = PlayerPrefs.GetFloat(EffectVolumeString, 1);
        soundVolume = PlayerPrefs.GetFloat(SoundVolumeString, 1);
        SetSoundVolume(soundVolume);

        soundSwitch = PlayerPrefsGetBool(SoundSwitchString);
        effectSwitch = PlayerPrefsGetBool(EffectSwitchString);
        SetSoundSwitch(soundSwitch);
        SetEffectSwitch(effectSwitch);

        NotifyAllPropertiesChanged();
    }

    /// <summary>
    /// Reads the switch from PlayerPrefs rather than the soundSwitch field, and returns whether
    /// loopBgm ended up muted; it returns false when there is no loopBgm.
    /// </summary>
    private bool UpdateSoundSetting()
    {
        if (loopBgm != null)
        {
            loopBgm.mute = !PlayerPrefsGetBool(SoundSwitchString);
        }
        return loopBgm ? loopBgm.mute : false;
    }

    void PlayerPrefsSetBool(string name, bool value)
    {
        PlayerPrefs.SetInt(name, value ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A missing key counts as true, so both switches start on for a new player. Any nonzero stored
    /// int also reads as true.
    /// </summary>
    bool PlayerPrefsGetBool(string name)
    {
        if (!PlayerPrefs.HasKey(name)) return true;
        return PlayerPrefs.GetInt(name) == 0 ? false : true;
    }

    /// <summary>
    /// Generates the source text of an AudioName class from the audio files in the common and
    /// in-game folders. Each folder's mp3, wav and ogg results are merged into one list and sorted
    /// by full path. Each file becomes a constant whose name is the file name with its first letter
    /// upper-cased, tagged with its usage. For example, Common/button.wav yields
    /// [AudioName(AudioUsage.Common)] followed by public const string Button = "button";.
    /// </summary>
    private static void OutputAudioEnum(System.Text.StringBuilder sb)
    {
        Dictionary<AudioUsage, List<string>> audioResourceInfo = new Dictionary<AudioUsage, List<string>>();
        string[] formats = new string[] { @"*.mp3",@"*.wav",@"*.ogg" };
        List<string> commonFilePaths = new List<string>();
        for (int i = 0; i < formats.Length; i++)
        {
            commonFilePaths.AddRange(System.IO.Directory.GetFiles(commonPath, formats[i]));
        }
        commonFilePaths.Sort();
        audioResourceInfo.Add(AudioUsage.Common, commonFilePaths);

        List<string> inGameFilePaths = new List<string>();
        for (int i = 0; i < formats.Length; i++)
        {
            inGameFilePaths.AddRange(System.IO.Directory.GetFiles(inGamePath, formats[i]));
        }
        inGameFilePaths.Sort();
        audioResourceInfo.Add(AudioUsage.InGameAudio, inGameFilePaths);

        sb.AppendLine("//Auto-generated code ");
        sb.AppendLine();
        sb.AppendLine("public class AudioName");
        sb.AppendLine("{");

        foreach (KeyValuePair<AudioUsage, List<string>> keyValuePair in audioResourceInfo)
        {
            var list = keyValuePair.Value;
            for (int i = 0, length = list.Count; i < length; i++)
            {
                string itemName = System.IO.Path.GetFileNameWithoutExtension(list[i]);
                string capItemName = itemName.Substring(0, 1).ToUpper() + itemName.Substring(1);
                sb.AppendLine(string.Format("\t[AudioName(AudioUsage.{0})]",keyValuePair.Key.ToString()));
                sb.AppendLine(string.Format("\tpublic const string {0} = \"{1}\";", capItemName, itemName));
            }
        }

        sb.AppendLine("}");
    }
    /// <summary>
    /// Returns the generated text. GetFiles throws DirectoryNotFoundException if either folder is
    /// missing under the working directory.
    /// </summary>
    public static string OutputAudioEnum()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        OutputAudioEnum(sb);
        return sb.ToString();
    }

    /// <summary>
    /// Requires loopBgm and its clip to be set. Records the clip name and playback position for
    /// RestoreBgmState.
    /// </summary>
    public void StoreBgmState()
    {
        previousBgm = loopBgm.clip.name;
        bgmPlayTime = loopBgm.time;
    }

    /// <summary>
    /// Restores the position only when the current clip has the same name, and clears previousBgm
    /// so the restore happens once. For example, a stored 12.5 s with a deltaTime of 0.016 resumes
    /// at 12.516 s.
    /// </summary>
    public void RestoreBgmState()
    {
        if (loopBgm.clip.name == previousBgm)
        {
            previousBgm = null;
            loopBgm.time = bgmPlayTime + Time.deltaTime;
        }
    }

    /// <summary>
    /// Fades loopBgm to silence over fadeTime, then stops and rewinds it. Unlike CloseLoopBgm, this
    /// leaves loopFadeTask running.
    /// </summary>
    public void FadeOutBgm(float fadeTime)
    {
        StartCoroutine(XOut(fadeTime, loopBgm, null));
    }

    /// <summary>
    /// Stops the loop cycle before fading out; otherwise LoopXFadeOutIn would call Play on the
    /// music again after its wait.
    /// </summary>
    public void CloseLoopBgm()
    {
        if (loopBgm == null) return;
        if (!loopBgm.isPlaying) return;
        if (loopFadeTask != null)
        {
            StopCoroutine(loopFadeTask);
            loopFadeTask = null;
        }
        StartCoroutine(XOut(bgmFadeInTime, loopBgm, null));
    }

    /// <summary>
    /// Fades the music in from 0 to maxSfxVolume over bgmFadeInTime. It also starts a loop cycle
    /// whose first fade-out comes 0.01 s before the clip's length has elapsed.
    /// </summary>
    public void OpenLoopBgm()
    {
        if (loopBgm == null) return;
        if (loopBgm.isPlaying) return;
        StartCoroutine(XIn(bgmFadeInTime, loopBgm, null));
        loopFadeTask = StartCoroutine(LoopXFadeOutIn(0.01f, 0.01f, 0, loopBgm));
    }

    /// <summary>
    /// Crossfades to the named music and keeps it cycling. The old cycle is stopped even if the
    /// sound switch is off and the method returns early. loopBgm.name is the GameObject name, which
    /// matches the dictionary key, so asking for the current music only restarts it when it is
    /// stopped.
    /// </summary>
    public void LoopFadeBgm(float duration, string dest)
    {
        if (loopFadeTask != null)
        {
            StopCoroutine(loopFadeTask);
            loopFadeTask = null;
        }
        if (!soundSwitch) return;
        //如果找到当前播放的音效，则使其播放
        if (loopBgm != null && loopBgm.name == dest)
        {
            if(!loopBgm.isPlaying)
                OpenLoopBgm();
            return;
        }

        List<MultipleAudioUnit> destAudioUnit = null;
        mutipleAudioDictionary.TryGetValue(dest, out destAudioUnit);
        if (destAudioUnit == null) return;

        // While the crossfade runs, pendingBgm lets SetSoundVolume and SetSoundSwitch reach the
        // incoming source and keeps SetEffectSwitch from muting it.
        pendingBgm = destAudioUnit[0].audio;

        destAudioUnit[0].audio.Play();
        // XFade takes this as the incoming source's start volume. With soundVolume 1 and
        // maxSfxVolume 0.8, the destination moves from 1 down toward 0.8 during the fade.
        destAudioUnit[0].audio.volume = soundVolume;
        StartCoroutine(XFade(duration, loopBgm, destAudioUnit[0].audio, () =>
        {
            loopBgm = destAudioUnit[0].audio;
            pendingBgm = null;
        }));
        // The cycle is timed from the start of the crossfade, so its first fade-out begins
        // clip.length minus 0.01 s from now.
        loopFadeTask=StartCoroutine(LoopXFadeOutIn(0.01f, 0.01f, 0, destAudioUnit[0].audio));
    }

    /// <summary>
    /// Endless volume cycle for a music source, which needs a clip. It waits nearly the clip's
    /// length, ramps down to minVolume, waits, restarts the clip, ramps up to maxSfxVolume, and
    /// then starts a new copy of itself. On the way down the volume is clamped to between minVolume
    /// and 1; with maxVolume 0.8, halfway through the ramp the volume is 0.4.
    /// </summary>
    private IEnumerator LoopXFadeOutIn(float inDuration, float outDuration, float minVolume, AudioSource a1)
    {
        yield return new WaitForSeconds(a1.clip.length - outDuration);
        float startTime = Time.realtimeSinceStartup;
        float endTime = startTime + outDuration;
        float maxVolume = a1.volume;
        float easedPercentComplete = 0f;
        float multiplier = 1;
        while (Time.realtimeSinceStartup < endTime)
        {
            multiplier = 1.0f;
            if ((endTime - Time.realtimeSinceStartup) > outDuration)
            {
                startTime = Time.realtimeSinceStartup;
                endTime = startTime + outDuration;
            }
            float percentComplete = (Time.realtimeSinceStartup - startTime) / outDuration;
            easedPercentComplete = percentComplete * maxVolume;
            a1.volume = Mathf.Clamp((maxVolume - easedPercentComplete) * multiplier, minVolume, 1);

            yield return null;
        }
        a1.volume = minVolume;
        // Random.Range with ints excludes the upper bound, so the silent gap lasts 25 to 39 whole
        // seconds of scaled time.
        int waitTime=UnityEngine.Random.Range(25, 40);
        yield return new WaitForSeconds(waitTime);
        a1.Play();

        startTime = Time.realtimeSinceStartup;
        endTime = startTime + inDuration;
        float a1StartVolume = minVolume;
        float startMaxMusicVolume = maxSfxVolume;
        multiplier = 1.0f;
        a1.volume = a1StartVolume;
        easedPercentComplete = 0f;
        while (Time.realtimeSinceStartup < endTime)
        {
            multiplier = 1.0f;
            if ((endTime - Time.realtimeSinceStartup) > inDuration)
            {
                startTime = Time.realtimeSinceStartup;
                endTime = startTime + inDuration;
            }

            float percentComplete = (Time.realtimeSinceStartup - startTime) / inDuration;
            easedPercentComplete = percentComplete * (startMaxMusicVolume - a1StartVolume);

            if (a1 != null)
            {
                a1.volume = Mathf.Clamp01((easedPercentComplete + a1StartVolume) * multiplier);
            }

            yield return null;
        }

        if (a1 != null)
        {
            a1.volume = startMaxMusicVolume;
        }

        // The next cycle's handle replaces the current one, so StopCoroutine(loopFadeTask) always
        // targets the live link of the chain.
        loopFadeTask=StartCoroutine(LoopXFadeOutIn(inDuration, outDuration, minVolume, a1));
    }

    /// <summary>
    /// One-shot crossfade with no loop cycle. It does not preset the destination volume, so XFade
    /// starts from whatever volume that source already has. loopFadeTask is left untouched.
    /// </summary>
    public void FadeBgm(float duration, string dest)
    {
        if (!soundSwitch) return;
        //如果找到当前播放的音效，则使其播放
        if (loopBgm != null && loopBgm.name == dest)
        {
            return;
        }

        List<MultipleAudioUnit> destAudioUnit = null;
        mutipleAudioDictionary.TryGetValue(dest, out destAudioUnit);
        if (destAudioUnit == null) return;
        
        pendingBgm = destAudioUnit[0].audio;

        StartCoroutine(XFade(duration, loopBgm, destAudioUnit[0].audio, () =>
        {
            loopBgm = destAudioUnit[0].audio;
            pendingBgm = null;
        }));
    }

    /// <summary>
    /// Crossfades between the first units of two named sounds and skips when effects are muted. No
    /// end callback is passed, so loopBgm and pendingBgm are unchanged.
    /// </summary>
    public void FadeAudio(float duration, string source, string dest)
    {
        if (isSoundMute) return;

        List<MultipleAudioUnit> sourceAudioUnit = null;
        List<MultipleAudioUnit> destAudioUnit = null;
        mutipleAudioDictionary.TryGetValue(source, out sourceAudioUnit);
        mutipleAudioDictionary.TryGetValue(dest, out destAudioUnit);
        if (sourceAudioUnit == null || destAudioUnit == null) return;

        StartCoroutine(XFade(duration, sourceAudioUnit[0].audio, destAudioUnit[0].audio, null));
    }

    /// <summary>
    /// Dips the named sound's first unit to minVolume, holds it there for waitTime, then raises it
    /// to maxSfxVolume. isSoundMute is not checked here.
    /// </summary>
    public void FadeOutInAudio(float inDuration, float outDuration, float waitTime, float minVolume, string audioName)
    {
        List<MultipleAudioUnit> sourceAudioUnit = null;
        mutipleAudioDictionary.TryGetValue(audioName, out sourceAudioUnit);
        if (sourceAudioUnit == null) return;
        StartCoroutine(XFadeOutIn(inDuration, outDuration, waitTime, minVolume, sourceAudioUnit[0].audio));
    }

    /// <summary>
    /// Applies the music volume to the current and the incoming music; effect sources are not
    /// touched.
    /// </summary>
    private void SetSoundVolume(float volume)
    {
        if (loopBgm != null)
        {
            loopBgm.volume = volume;
        }
        
        if (pendingBgm != null)
        {
            pendingBgm.volume = volume;
        }
    }

    /// <summary>
    /// Incoming music during a crossfade; XFade's end callback clears it after loopBgm takes over.
    /// </summary>
    private AudioSource pendingBgm = null;

    /// <summary>
    /// Mutes or unmutes every unit except those named like loopBgm or pendingBgm, so the music
    /// stays under SetSoundSwitch alone. The match is by name, so clones of the music are skipped
    /// as well.
    /// </summary>
    public void SetEffectSwitch(bool effectSwitch)
    {
        foreach (KeyValuePair<string, List<MultipleAudioUnit>> keyValuePair in mutipleAudioDictionary)
        {
            foreach (var item in keyValuePair.Value)
            {
                if (loopBgm != null && item.audioName == loopBgm.name) continue;
                if (pendingBgm != null && item.audioName == pendingBgm.name) continue;
                item.audio.mute = !effectSwitch;
            }
        }
        
        isSoundMute = !effectSwitch;
    }

    /// <summary>
    /// Touches only the current and the incoming music sources.
    /// </summary>
    public void SetSoundSwitch(bool soundSwitch)
    {
        if (loopBgm != null)
        {
            loopBgm.mute = !soundSwitch;
        }
        
        if (pendingBgm != null)
        {
            pendingBgm.mute = !soundSwitch;
        }
    }

    /// <summary>
    /// Neither call changes the properties or PlayerPrefs, so ResumeAllAudio can restore the stored
    /// switch states afterwards.
    /// </summary>
    public void MuteAllAudio()
    {
        SetSoundSwitch(false);
        SetEffectSwitch(false);
    }

    public void ResumeAllAudio()
    {
        var bgmOn = PlayerPrefsGetBool(SoundSwitchString);
        var audioOn = PlayerPrefsGetBool(EffectSwitchString);
        SetSoundSwitch(bgmOn);
        SetEffectSwitch(audioOn);
    }

    /// <summary>
    /// 单个播放不可重叠的非音效音频（不受游戏Pause影响）
    /// </summary>
    /// <param name="audioName"></param>
    public void PlayAudioIgnorePause(string audioName)
    {
        if (isSoundMute) return;

        if (mutipleAudioDictionary.ContainsKey(audioName))
        {
            var srcAudioUnit = mutipleAudioDictionary[audioName][0];

            if (srcAudioUnit.audio.isPlaying) return;

            srcAudioUnit.audio.ignoreListenerPause = true;
            srcAudioUnit.audio.Play();
        }
        
    }

    /// <summary>
    /// （不受游戏Pause影响）
    /// </summary>
    /// <param name="audioName"></param>
    /// <param name="owner"></param>
    /// <param name="play"></param>
    public void PlayMultipleAudio(string audioName, object owner, bool play)
    {
        if(string.IsNullOrEmpty(audioName))
        {
            return;
        }
        if (mutipleAudioDictionary.ContainsKey(audioName))
        {
            var audios = mutipleAudioDictionary[audioName];
            var count = audios.Count;
            for(int i=0;i<count;i++)
            {
                audios[i].audio.ignoreListenerPause = play; 
            }
        }
        PlayMultipleAudio(audioName, owner);
    }

    /// <summary>
    /// Restarts the first unit from the beginning, even if it is already playing, and sets its
    /// volume to effectVolume.
    /// </summary>
    public void PlaySingleAudio(string audioName)
    {
        if (string.IsNullOrEmpty(audioName))
        {
            return;
        }
        if (isSoundMute) return;

        if (mutipleAudioDictionary.ContainsKey(audioName))
        {
            var srcAudioUnit = mutipleAudioDictionary[audioName][0];
            srcAudioUnit.audio.Play();
            srcAudioUnit.audio.volume = effectVolume;
        }
    }

    /// <summary>
    /// 打断播放（用在音效中控制播放间隔较短的地方）
    /// </summary>
    /// <param name="audioName"></param>
    public void InterruptPlaySingleAudio(string audioName)
    {
        if (string.IsNullOrEmpty(audioName))
        {
            return;
        }

        if (mutipleAudioDictionary.ContainsKey(audioName))
        {
            var srcAudioUnit = mutipleAudioDictionary[audioName][0];
            if (srcAudioUnit.audio.isPlaying)
            {
                srcAudioUnit.audio.Stop();
            }
            srcAudioUnit.audio.Play();
        }
    }

    /// <summary>
    /// 随机音调播放（用在音效中声音的区分度不是特别大时使用）
    /// 比如敲击声播放
    /// </summary>
    ///<param name="audioName"></param>
    public void PlayRandomPitchAudio(string audioName)
    {
        if (string.IsNullOrEmpty(audioName))
        {
            return;
        }

        if (mutipleAudioDictionary.ContainsKey(audioName))
        {
            var srcAudioUnit = mutipleAudioDictionary[audioName][0];
            if (srcAudioUnit.audio.isPlaying)
            {
                return;
            }
            srcAudioUnit.audio.pitch = UnityEngine.Random.Range(0.5f, 1.0f);
            srcAudioUnit.audio.Play();
        }
    }

    /// <summary>
    /// Stops only the first unit; clones made by PlayMultipleAudio keep playing.
    /// </summary>
    public void StopSingleAudio(string audioName)
    {
        if (string.IsNullOrEmpty(audioName))
        {
            return;
        }
        if (mutipleAudioDictionary.ContainsKey(audioName))
        {
            var srcAudioUnit = mutipleAudioDictionary[audioName][0];
            srcAudioUnit.audio.Stop();
        }
    }

    /// <summary>
    /// 可同时多个播放（播放音效时用）
    /// </summary>
    /// <param name="audioName"></param>
    /// <param name="owner">资源播放时使用的对象（建议传入播放脚本this），用于停止播放时资源定位判断</param>
    public void PlayMultipleAudio(string audioName, object owner)
    {
        if (string.IsNullOrEmpty(audioName))
        {
            return;
        }
        if (isSoundMute) return;

        if (mutipleAudioDictionary.ContainsKey(audioName))
        {
            List<MultipleAudioUnit> audioUnits = mutipleAudioDictionary[audioName];

            MultipleAudioUnit idleUnit = null;
            foreach (MultipleAudioUnit unit in audioUnits)
            {
                if (unit.audio.isPlaying == false)
                {
                    idleUnit = unit;
                }
            }
            if (idleUnit == null)
            {
                if (audioUnits.Count >= maxAudioCount) return;
                //没有找到，则整个复制一个
                MultipleAudioUnit srcAudioUnit = audioUnits[0];
                GameObject audioObject = GameObject.Instantiate(baseAudioPrefab);
                //设置父对象
                audioObject.transform.SetParent(srcAudioUnit.audio.transform, false);
                audioObject.name = audioName;

                MultipleAudioUnit dstAudioUnit = new MultipleAudioUnit();
                dstAudioUnit.audioName = audioName;
                dstAudioUnit.audio = audioObject.GetComponent<AudioSource>();

                dstAudioUnit.audio.clip = srcAudioUnit.audio.clip;

                idleUnit = dstAudioUnit;

                mutipleAudioDictionary[audioName].Add(dstAudioUnit);
            }
            idleUnit.owner = owner;
            idleUnit.audio.pitch = 1f;
            idleUnit.audio.Play();
        }
    }

    /// <summary>
    /// Owners are compared by reference, and each matching unit is stopped, the first one included.
    /// A null owner matches every unit that was never played through PlayMultipleAudio. Units keep
    /// their owner after they stop.
    /// </summary>
    public void StopMultipleAudio(string audioName, object owner)
    {
        if (mutipleAudioDictionary.ContainsKey(audioName))
        {
            foreach (MultipleAudioUnit unit in mutipleAudioDictionary[audioName])
            {
                if (unit.owner == owner)
                {
                    unit.audio.Stop();
                }
            }
        }
    }

    /// <summary>
    /// Checks only the first unit; playing clones are not counted.
    /// </summary>
    public bool AudioIsPlaying(string audioName)
    {
        return mutipleAudioDictionary.ContainsKey(audioName)
            && mutipleAudioDictionary[audioName][0].audio.isPlaying;
    }

    /// <summary>
    /// The Unity object test fails when no manager is found or it has been destroyed, so the call
    /// does nothing then.
    /// </summary>
    public static void PlayBgm(float duration, string dest)
    {
        if (Instance)
        {
            Instance.FadeBgm(duration, dest);
        }
    }

    /// <summary>
    /// 播放点击音效
    /// </summary>
    public void PlayTouchClip()
    {
        PlaySingleAudio("Button");
    }

    public static void SingleAudio(string dest)
    {
        if (Instance)
        {
            Instance.PlaySingleAudio(dest);
        }
    }

    /// <summary>
    /// Crossfade that lowers a1 to zero and raises a2 from its current volume toward maxSfxVolume.
    /// Both are clamped to between 0 and a1's start volume, or soundVolume when a1 is null. For
    /// example, with a1 at 1, a2 at 0, maxSfxVolume 0.8 and a 2 s duration, at 1 s a1 is 0.5 and a2
    /// is 0.4. a2 is not snapped to a final value, while a1 is stopped and rewound before the
    /// callback runs.
    /// </summary>
    IEnumerator XFade(float duration, AudioSource a1, AudioSource a2,Action runOnEndFunction)
    {
        float originalVolume = a1 != null ? a1.volume : soundVolume;
        float startTime = Time.realtimeSinceStartup;
        float endTime = startTime + duration;
        if (!a2.isPlaying) a2.Play();
        float a1StartVolume = originalVolume;
        float a2StartVolume = a2.volume;
        float easedPercentComplete1 = 0f;
        float easedPercentComplete2 = 0f;
        float startMaxMusicVolume = maxSfxVolume;
        float multiplier = 1.0f;
        while (Time.realtimeSinceStartup < endTime)
        {
            multiplier = 1.0f;
            //防止最后闪
            if ((endTime - Time.realtimeSinceStartup) > duration)
            {
                startTime = Time.realtimeSinceStartup;
                endTime = startTime + duration;
            }

            float percentComplete = (Time.realtimeSinceStartup - startTime) / duration;
            easedPercentComplete1 = percentComplete * a1StartVolume;
            easedPercentComplete2 = percentComplete * (startMaxMusicVolume - a2StartVolume);

            if (a1 != null)
            {
                a1.volume = Mathf.Clamp((a1StartVolume - easedPercentComplete1) * multiplier, 0, originalVolume);
            }
            a2.volume = Mathf.Clamp((easedPercentComplete2 + a2StartVolume) * multiplier, 0, originalVolume);

            yield return null;
        }
        if (a1 != null)
        {
            a1.volume = 0;
            a1.Stop();

            a1.timeSamples = 0;
        }
        if (runOnEndFunction != null)
        {
            runOnEndFunction();
        }
    }

    /// <summary>
    /// a1淡出
    /// </summary>
    /// <param name="duration"></param>
    /// <param name="a1"></param>
    /// <returns></returns>
    IEnumerator XOut(float duration, AudioSource a1, Action runOnEndFunction)
    {
        float startTime = Time.realtimeSinceStartup;
        float endTime = startTime + duration;
        float maxVolume = a1.volume;
        float easedPercentComplete = 0f;
        float multiplier = 1;
        while (Time.realtimeSinceStartup < endTime)
        {
            multiplier = 1.0f;
            if ((endTime - Time.realtimeSinceStartup) > duration)
            {
                startTime = Time.realtimeSinceStartup;
                endTime = startTime + duration;
            }
            float percentComplete = (Time.realtimeSinceStartup - startTime) / duration;
            easedPercentComplete = percentComplete * maxVolume;
            a1.volume = Mathf.Clamp((maxVolume - easedPercentComplete) * multiplier, 0, 1);
            yield return null;
        }
        a1.volume = maxSfxVolume;
        a1.Stop();
        a1.timeSamples = 0;
        if (runOnEndFunction != null)
        {
            runOnEndFunction();
        }
    }

    /// <summary>
    /// a1渐入
    /// </summary>
    /// <param name="duration"></param>
    /// <param name="a1"></param>
    /// <returns></returns>
    IEnumerator XIn(float duration, AudioSource a1, Action runOnEndFunction)
    {
        float startTime = Time.realtimeSinceStartup;
        float endTime = startTime + duration;

        float a1StartVolume = 0f;
        float startMaxMusicVolume = maxSfxVolume;
        float multiplier = 1.0f;

        a1.volume = a1StartVolume;

        if (!a1.isPlaying)
            a1.Play();

        float easedPercentComplete = 0f;

        while (Time.realtimeSinceStartup < endTime)
        {
            multiplier = 1.0f;
            if ((endTime - Time.realtimeSinceStartup) > duration)
            {
                startTime = Time.realtimeSinceStartup;
                endTime = startTime + duration;
            }

            float percentComplete = (Time.realtimeSinceStartup - startTime) / duration;
            easedPercentComplete = percentComplete * (startMaxMusicVolume - a1StartVolume);
            a1.volume = Mathf.Clamp01((easedPercentComplete + a1StartVolume) * multiplier);

            yield return null;
        }

        a1.volume = startMaxMusicVolume;
        if (runOnEndFunction != null)
        {
            runOnEndFunction();
        }
    }

    /// <summary>
    /// a1渐入后渐出
    /// </summary>
    /// <param name="inDuration"></param>
    /// <param name="outDuration"></param>
    /// <param name="a1"></param>
    /// <returns></returns>
    IEnumerator XInOut(float inDuration,float outDuration, float waitTime, AudioSource a1)
    {
        float startTime = Time.realtimeSinceStartup;
        float endTime = startTime + inDuration;

        float a1StartVolume = 0f;
        float startMaxMusicVolume = maxSfxVolume;
        float multiplier = 1.0f;

        a1.volume = a1StartVolume;

        if (!a1.isPlaying)
            a1.Play();

        float easedPercentComplete = 0f;

        while (Time.realtimeSinceStartup < endTime)
        {
            multiplier = 1.0f;
            if ((endTime - Time.realtimeSinceStartup) > inDuration)
            {
                startTime = Time.realtimeSinceStartup;
                endTime = startTime + inDuration;
            }

            float percentComplete = (Time.realtimeSinceStartup - startTime) / inDuration;
            easedPercentComplete = percentComplete * (startMaxMusicVolume - a1StartVolume);
            a1.volume = Mathf.Clamp01((easedPercentComplete + a1StartVolume) * multiplier);

            yield return null;
        }

        a1.volume = startMaxMusicVolume;

        yield return new WaitForSeconds(waitTime);

        startTime = Time.realtimeSinceStartup;
        endTime = startTime + outDuration;
        float maxVolume = a1.volume;
        easedPercentComplete = 0f;

        multiplier = 1.0f;
        while (Time.realtimeSinceStartup < endTime)
        {
            multiplier = 1.0f;
            if ((endTime - Time.realtimeSinceStartup) > outDuration)
            {
                startTime = Time.realtimeSinceStartup;
                endTime = startTime + outDuration;
            }
            float percentComplete = (Time.realtimeSinceStartup - startTime) / outDuration;
            easedPercentComplete = percentComplete * maxVolume;
            a1.volume = Mathf.Clamp((maxVolume - easedPercentComplete) * multiplier, 0, 1);
            yield return null;
        }
        a1.volume = 0;
        a1.Stop();
        a1.timeSamples = 0;
    }

    /// <summary>
    /// a1渐出后渐入，带最小值
    /// </summary>
    /// <param name="inDuration"></param>
    /// <param name="outDuration"></param>
    /// <param name="minVolume"></param>
    /// <param name="a1"></param>
    /// <returns></returns>
    IEnumerator XFadeOutIn(float inDuration, float outDuration, float waitTime, float minVolume, AudioSource a1)
    {
        float startTime = Time.realtimeSinceStartup;
        float endTime = startTime + outDuration;
        float maxVolume = a1.volume;
        //目标为minVolume
        float easedPercentComplete = 0f;
        float multiplier = 1;
        while (Time.realtimeSinceStartup < endTime)
        {
            multiplier = 1.0f;
            if ((endTime - Time.realtimeSinceStartup) > outDuration)
            {
                startTime = Time.realtimeSinceStartup;
                endTime = startTime + outDuration;
            }
            float percentComplete = (Time.realtimeSinceStartup - startTime) / outDuration;
            easedPercentComplete = percentComplete * maxVolume;
            a1.volume = Mathf.Clamp((maxVolume - easedPercentComplete) * multiplier, minVolume, 1);
            yield return null;
        }
        a1.volume = minVolume;

        yield return new WaitForSeconds(waitTime);

        startTime = Time.realtimeSinceStartup;
        endTime = startTime + inDuration;
        float a1StartVolume = minVolume;
        float startMaxMusicVolume = maxSfxVolume;
        multiplier = 1.0f;
        a1.volume = a1StartVolume;

        if (!a1.isPlaying)
            a1.Play();
        easedPercentComplete = 0f;
        while (Time.realtimeSinceStartup < endTime)
        {
            multiplier = 1.0f;
            if ((endTime - Time.realtimeSinceStartup) > inDuration)
            {
                startTime = Time.realtimeSinceStartup;
                endTime = startTime + inDuration;
            }

            float percentComplete = (Time.realtimeSinceStartup - startTime) / inDuration;
            easedPercentComplete = percentComplete * (startMaxMusicVolume - a1StartVolume);

            if (a1 != null)
                a1.volume = Mathf.Clamp01((easedPercentComplete + a1StartVolume) * multiplier);
            
            yield return null;
        }

        if (a1 != null)
            a1.volume = startMaxMusicVolume;
    }
}
