/*
 * Drives the game's audio, touch input, particle pool, time scale and fade components through the
 * engine loop and checks their visible state. Each test calls ResetEngine, builds its objects
 * inside EngineLoop.BuildScene, then advances single frames with Step or simulated seconds with
 * Run before asserting. The managers are reached through static accessors such as
 * GameAudioManager.Instance and ParticlePool.Instance. The assembly disables test parallelization,
 * which these tests need because the data-path environment variable is process-wide.
 */
using System;
using System.Collections.Generic;
using Gravity.DataBinding;
using UnityEngine;
using Xunit;

public class AudioInputTests
{
    /// <summary>
    /// Without dataPath each call picks a new GUID-named temp folder, so no test reads files that
    /// an earlier test saved.
    /// </summary>
    static void ResetEngine(string dataPath = null)
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH",
            dataPath ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "AudioInputTests-" + Guid.NewGuid()));
        EngineLoop.Reset();
    }

    static AudioSource Source(string name)
    {
        // Returns null when GameAudioManager has no child of that name; if no GameAudioManager
        // object exists, Find gives null and the loop throws.
        foreach (Transform child in GameObject.Find("GameAudioManager").transform)
            if (child.name == name) return child.GetComponent<AudioSource>();
        return null;
    }

    [Fact]
    public void SoundPlaysOnItsSource_AndIsSkippedWhenEffectsAreOff()
    {
        ResetEngine();
        EngineLoop.BuildScene(() => AudioScene.Create(AudioUsage.MainMenuAudio));
        EngineLoop.Step();

        GameAudioManager.SingleAudio("Button");
        Assert.True(Source("Button").isPlaying);
        Assert.False(Source("Fail").isPlaying);

        // With effects switched off, the Fail sound must not start and the already-playing Button
        // source is muted rather than stopped.
        GameAudioManager.Instance.EffectSwitch = false;
        GameAudioManager.SingleAudio("Fail");
        Assert.False(Source("Fail").isPlaying);
        Assert.True(Source("Button").mute);
    }

    // Two music sources, MenuBgm and LevelBgm; current (or none) is the music playing at the start.
    static Dictionary<string, AudioSource> BgmScene(string current)
    {
        ResetEngine();
        var bgm = new Dictionary<string, AudioSource>();
        EngineLoop.BuildScene(() =>
        {
            var root = new GameObject("GameAudioManager");
            foreach (var name in new[] { "MenuBgm", "LevelBgm" })
            {
                var child = new GameObject(name);
                child.transform.SetParent(root.transform, false);
                bgm[name] = child.AddComponent<AudioSource>();
                bgm[name].clip = new AudioClip { name = name, length = 60 };
            }
            var manager = root.AddComponent<GameAudioManager>();
            manager.maxSfxVolume = 1;
            // A null current leaves loopBgm empty, which is the no-music-yet case.
            manager.loopBgm = current == null ? null : bgm[current];
        });
        EngineLoop.Step();
        // The volume is set after the first Step so the manager has started; 0.5 is the target
        // every fade test expects.
        GameAudioManager.Instance.SoundVolume = 0.5f;
        return bgm;
    }

    [Fact]
    public void BgmFadeReachesTheTargetVolume()
    {
        var bgm = BgmScene("MenuBgm");
        Assert.True(bgm["MenuBgm"].isPlaying);

        // A 1 s fade checked after 1.2 s of simulated time, so the fade is complete; the new
        // source ends at SoundVolume 0.5 (to 3 decimals) and the old one is stopped.
        GameAudioManager.PlayBgm(1f, "LevelBgm");
        EngineLoop.Run(1.2f);

        Assert.Same(bgm["LevelBgm"], GameAudioManager.Instance.loopBgm);
        Assert.True(bgm["LevelBgm"].isPlaying);
        Assert.Equal(0.5f, bgm["LevelBgm"].volume, 3);
        Assert.False(bgm["MenuBgm"].isPlaying);
    }

    [Fact]
    public void BgmWithNoMusicPlaying_FadesInAndBecomesTheCurrentMusic()
    {
        var bgm = BgmScene(null);

        // Same fade with nothing to fade out: LevelBgm must still reach 0.5 and become loopBgm.
        GameAudioManager.PlayBgm(1f, "LevelBgm");
        EngineLoop.Run(1.2f);

        Assert.Same(bgm["LevelBgm"], GameAudioManager.Instance.loopBgm);
        Assert.True(bgm["LevelBgm"].isPlaying);
        Assert.Equal(0.5f, bgm["LevelBgm"].volume, 3);
    }

    [Fact]
    public void SwipeAndDoubleTapAreRecognisedFromTouches()
    {
        ResetEngine();
        TouchInput input = null;
        EngineLoop.BuildScene(() =>
        {
            input = new GameObject("TouchInput").AddComponent<TouchInput>();
            input.swipeInfo = new TouchInput.InputInfo();
        });
        var events = new List<string>();
        input.OnSwipe += direction => events.Add("swipe " + direction);
        input.OnDoubleTap += () => events.Add("double");
        input.OnDelayedSingleTap += () => events.Add("single");
        // The Run before the first touch lets the scene start.
        EngineLoop.Run(1f);

        // Each call sets one touch and advances one frame, so Began, Moved and Ended land on
        // separate frames.
        void Touch(TouchPhase phase, float x, float y)
        {
            Input.SetTouches(new Touch { phase = phase, position = new Vector2(x, y) });
            EngineLoop.Step();
        }
        Touch(TouchPhase.Began, 100, 100);
        // A 200-unit move in y between Began and Moved gives the Up swipe.
        Touch(TouchPhase.Moved, 100, 300);
        Touch(TouchPhase.Ended, 100, 300);
        EngineLoop.Run(1f);
        for (int i = 0; i < 2; i++)
        {
            Touch(TouchPhase.Began, 50, 50);
            // The 1-unit drift between Began and Ended must still count as a tap, since no second
            // swipe is expected.
            Touch(TouchPhase.Ended, 51, 50);
        }

        // The list keeps the order in which the handlers fired.
        Assert.Equal(new[] { "swipe Up", "single", "double" }, events);
    }

    [Fact]
    public void PooledParticleIsReusedAfterItsDuration()
    {
        ResetEngine();
        GameObject prefab = null;
        EngineLoop.BuildScene(() =>
        {
            var pool = new GameObject("ParticlePool");
            pool.AddComponent<ParticlePool>().fxPool = pool.AddComponent<ObjectPool>();
            prefab = new GameObject("Spark");
            prefab.AddComponent<ParticleSystem>();
            prefab.AddComponent<ParticleSystemPlayHelper>();
            prefab.AddComponent<ParticleDestroyer>().duration = 1f;
            prefab.SetActive(false);
        });
        EngineLoop.Step();
        // A pool of one: while that instance is active, a second CreateFx gives null.
        ParticlePool.Instance.RegisterPrefab(prefab, 1);

        var fx = ParticlePool.Instance.CreateFx(prefab, Vector3.one, Quaternion.identity);
        Assert.True(fx.activeSelf);
        Assert.True(fx.GetComponent<ParticleSystem>().isPlaying);
        Assert.Null(ParticlePool.Instance.CreateFx(prefab));

        // 1.1 s passes the 1 s duration, so the destroyer has deactivated the effect and the pool
        // hands the same object out again.
        EngineLoop.Run(1.1f);
        Assert.False(fx.activeSelf);
        Assert.Same(fx, ParticlePool.Instance.CreateFx(prefab));
    }

    [Fact]
    public void TimeScaleIsTheProductOfItsFactors()
    {
        ResetEngine();
        EngineLoop.BuildScene(() => new GameObject("TimeController").AddComponent<TimeController>());
        var controller = TimeController.GetInstance();

        // Named factors multiply: 0.5 × 0.4 = 0.2; setting Slow again replaces its factor (0.5 ×
        // 0.8 = 0.4); removing Pause leaves 0.8.
        controller.SetTimeScale("Pause", 0.5f);
        controller.SetTimeScale("Slow", 0.4f);
        Assert.Equal(0.2f, Time.timeScale, 4);
        controller.SetTimeScale("Slow", 0.8f);
        Assert.Equal(0.4f, Time.timeScale, 4);
        controller.RemoveTimeScale("Pause");
        Assert.Equal(0.8f, Time.timeScale, 4);
    }

    [Fact]
    public void FadeOutDeactivatesAtItsEnd()
    {
        ResetEngine();
        CanvasGroupFadeOut fade = null;
        EngineLoop.BuildScene(() =>
        {
            var panel = new GameObject("Toast");
            fade = panel.AddComponent<CanvasGroupFadeOut>();
            fade.canvasGroup = panel.AddComponent<CanvasGroup>();
            // The curve runs alpha from 1 down to 0; duration 0.5 s.
            fade.curve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
            fade.duration = 0.5f;
        });
        // After 0.3 s the fade is partway, so alpha lies strictly between the ends; after 0.6 s it
        // has passed 0.5 s, so alpha is 0 and the object is inactive.
        EngineLoop.Run(0.3f);
        Assert.True(fade.gameObject.activeSelf);
        Assert.InRange(fade.canvasGroup.alpha, 0.1f, 0.9f);

        EngineLoop.Run(0.3f);
        Assert.False(fade.gameObject.activeSelf);
        Assert.Equal(0f, fade.canvasGroup.alpha);
    }
}
