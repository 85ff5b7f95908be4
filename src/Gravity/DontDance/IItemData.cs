/*
 * Identifies an item by its ItemType together with a string ItemID.
 */
namespace Gravity.DontDance
{
    public interface IItemData
    {
        ItemType ItemType { get; }

        string ItemID { get; }
    }
}
