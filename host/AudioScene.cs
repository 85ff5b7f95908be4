using UnityEngine;

// The audio part of a scene as the scene file would hold it: the "GameAudioManager" object, whose every child is one
// sound (an AudioSource named as the code plays it). GameAudioManager is not kept across loads, so each scene that plays
// sounds creates its own (the main menu and the game scene).
public static class AudioScene
{
    // The names the code plays: the screens' button and result sounds, and the levels' PlaySound names.
    public static readonly string[] Sounds =
    {
        "Button", "Successful", "Fail",
        "Angry", "Beat", "Beat2", "Box", "brake", "Children_cry", "Children_laugh", "Coin", "Cough", "Dididi", "Dog",
        "Duang", "Godzilla", "Grass", "Hey", "Hit", "Locked", "Rocket", "Shining", "Sword", "Turnoff", "UFO", "Unlocked", "Wow",
    };

    // Call from a scene builder. bgm names the scene's looping music (a child too, so FadeBgm/LoopFadeBgm find it).
    public static GameAudioManager Create(AudioUsage usage, string bgm = null)
    {
        var root = new GameObject("GameAudioManager");
        foreach (var sound in Sounds) Source(root, sound, 1f);
        var bgmSource = bgm == null ? null : Source(root, bgm, 60f);
        var manager = root.AddComponent<GameAudioManager>();
        manager.currentUsage = usage;
        manager.maxSfxVolume = 1;
        if (bgmSource != null)
        {
            bgmSource.loop = true;
            manager.loopBgm = bgmSource;
        }
        // The prefab cloned when every source of a name is busy (a prefab is not live in the scene: inactive).
        manager.baseAudioPrefab = new GameObject("BaseAudio");
        manager.baseAudioPrefab.AddComponent<AudioSource>();
        manager.baseAudioPrefab.SetActive(false);
        return manager;
    }

    static AudioSource Source(GameObject root, string name, float length)
    {
        var child = new GameObject(name);
        child.transform.SetParent(root.transform, false);
        var source = child.AddComponent<AudioSource>();
        source.clip = new AudioClip { name = name, length = length };
        return source;
    }
}
