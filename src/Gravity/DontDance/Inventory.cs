/*
 * The inventory save document: the dictionaries of InventoryMessageEx (whose buffer the client's
 * InventoryMessage reads) with the lookups and additions the server makes. Collect items are keyed
 * by their item id as text.
 */
using Lidgren.Network;

namespace Gravity.DontDance
{
    public class Inventory : InventoryMessageEx
    {
        /// <summary>
        /// A missing itemID gives null instead of throwing. GetTailItem and GetRoadItem follow the
        /// same rule for their own dictionaries.
        /// </summary>
        public CharacterItem GetCharacterItem(string itemID)
        {
            CharacterItem item;
            return CharacterItems.TryGetValue(itemID, out item) ? item : null;
        }

        public CharacterItem GetTailItem(string itemID)
        {
            CharacterItem item;
            return TailItems.TryGetValue(itemID, out item) ? item : null;
        }

        public CharacterItem GetRoadItem(string itemID)
        {
            CharacterItem item;
            return RoadItems.TryGetValue(itemID, out item) ? item : null;
        }

        public void AddCharacter(CharacterItemData data)
        {
            // A new entry is keyed by data.ItemID and starts with IsNewFlag set. AddTail and
            // AddRoad build entries the same way.
            CharacterItems.Add(data.ItemID, new CharacterItem { ItemID = data.ItemID, IsNewFlag = true });
        }

        public void AddTail(CharacterItemData data)
        {
            TailItems.Add(data.ItemID, new CharacterItem { ItemID = data.ItemID, IsNewFlag = true });
        }

        public void AddRoad(CharacterItemData data)
        {
            RoadItems.Add(data.ItemID, new CharacterItem { ItemID = data.ItemID, IsNewFlag = true });
        }

        public CollectItem GetCollectItem(int itemID)
        {
            CollectItem item;
            // The key is the id as text, so 42 is looked up as "42", matching the key that
            // AddCollectItem writes. The entry's own ItemID keeps the number.
            return CollectItems.TryGetValue(itemID.ToString(), out item) ? item : null;
        }

        public void AddCollectItem(int itemID)
        {
            CollectItems.Add(itemID.ToString(), new CollectItem { ItemID = itemID, IsNewFlag = true });
        }

        public NetBuffer GetMessageBuffer()
        {
            // The buffer comes from the client's CreateMessage, and Serialize fills it with this
            // document's fields. The caller takes the returned buffer.
            var buffer = NetworkCore.Instance.Client.CreateMessage();
            Serialize(buffer);
            return buffer;
        }
    }
}
