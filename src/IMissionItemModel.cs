// Marks the bindable models of one mission row (daily, achievement).
public interface IMissionItemModel
{
}
