// Which audio set GameAudioManager has loaded (the common sounds, the main menu's or the level's).
public enum AudioUsage
{
    Common,
    MainMenuAudio,
    InGameAudio,
}
