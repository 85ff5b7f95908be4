/// <summary>
/// An element handed out to a dynamic group (a pooled effect): Kill takes it back at once.
/// </summary>
public interface IDynamicGroupElement
{
    void Kill();
}
