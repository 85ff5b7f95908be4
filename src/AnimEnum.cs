/// <summary>
/// Groups string constants into classes that inherit two shared base constants, so every derived
/// class also exposes BatteryLeak and CaptainThrow; for example GuardAnim.BatteryLeak is "Leak".
/// The values are plain strings, so equal names in different classes, such as Lustfully and Akimbo
/// in MamasonAnim and OldManAnim, yield the same string and cannot be told apart by value.
/// </summary>
public class AnimEnum
{
    public const string BatteryLeak = "Leak";
    public const string CaptainThrow = "Throw";
}

public class XiaoMingAnim : AnimEnum
{
    public const string Stand = "Stand";
    public const string CloseSound = "CloseSound";
    public const string Hurt = "Hurt";
    public const string Shock = "Shock";
    public const string Fishing = "Fishing";
    public const string Crouch1 = "Crouch1";
    public const string Crouch2 = "Crouch2";
    public const string Move = "Move";
    public const string Superman = "Superman";
    public const string Head = "Head";
    public const string Kick = "Kick";
}

public class MamasonAnim : AnimEnum
{
    public const string Lustfully = "Lustfully";
    public const string TouchHead = "TouchHead";
    public const string Akimbo = "Akimbo";
}

public class NoteAnim : AnimEnum
{
    public const string Louder = "Louder";
    public const string Kill = "Kill";
    public const string Shrink = "Shrink";
}

public class OldManAnim : AnimEnum
{
    public const string Lustfully = "Lustfully";
    public const string Hit = "Hit";
    public const string Akimbo = "Akimbo";
}

public class GuardAnim : AnimEnum
{
    public const string Idle1 = "Idle1";
    public const string Idle2 = "Idle2";
    public const string Idle3 = "Idle3";
    public const string Idle4 = "Idle4";

    /// <summary>
    /// Stand and Hit carry the same strings as XiaoMingAnim.Stand and OldManAnim.Hit.
    /// </summary>
    public const string Stand = "Stand";
    public const string Hit = "Hit";
    
    public const string Mad = "Mad";
}
