// Marks the bindable models of one item cell (avatar, reward).
public interface IItemModel
{
}
