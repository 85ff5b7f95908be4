// The tabs of the avatar panel: avatars, trails and roads.
public enum AvatarPanelTabType
{
    Avatar,
    Trail,
    Road,
}
