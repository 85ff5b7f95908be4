/*
 * Reward entry message with an item type, item ID and amount. Setter indices 0–2 are the bits of a
 * leading mask byte. Serialize writes only the flagged fields and clears the mask, and Deserialize
 * reads them back in the same order through the setters.
 */
using Gravity.DataBinding;
using Lidgren.Network;
using Newtonsoft.Json;
using System;

namespace Gravity.DontDance
{
  [MessageCodeGeneration(true, true)]
  public class TargetRewardItem : MarkableObject, IMessage, INotifyPropertyChanged
  {
    #region reactive property - ItemType

    private ItemType itemType;

    public ItemType ItemType
    {
      get { return itemType; }
      set
      {
        this.SetProperty(ref this.itemType, value, 0);
        NotifyPropertyChanged("ItemType");
      }
    }

    #endregion
    #region reactive property - ItemID

    private string itemID;

    public string ItemID
    {
      get { return itemID; }
      set
      {
        this.SetProperty(ref this.itemID, value, 1);
        NotifyPropertyChanged("ItemID");
      }
    }

    #endregion
    #region reactive property - ItemAmount

    private int itemAmount;

    public int ItemAmount
    {
      get { return itemAmount; }
      set
      {
        this.SetProperty(ref this.itemAmount, value, 2);
        NotifyPropertyChanged("ItemAmount");
      }
    }

    #endregion
    #region implement method - Serialize

    public void Serialize(NetBuffer buffer)
    {
      buffer.Write((byte)dirtyFlags);

      // ItemType goes out as its Int32 value. Example: only ItemAmount changed gives mask 4,
      // followed by one Int32.
      if ((dirtyFlags & 1 << 0) != 0) buffer.Write((int)ItemType);
      if ((dirtyFlags & 1 << 1) != 0) buffer.Write(ItemID);
      if ((dirtyFlags & 1 << 2) != 0) buffer.Write(ItemAmount);
      dirtyFlags = 0;
    }

    #endregion

    #region implement method - Deserialize

    public void Deserialize(NetBuffer buffer)
    {
      byte flag = buffer.ReadByte();
      if ((flag & 1 << 0) != 0) ItemType = (ItemType)buffer.ReadInt32();
      // ItemID is read as a string only when bit 1 is set; otherwise the current ID stays and no
      // notification is raised for it.
      if ((flag & 1 << 1) != 0) ItemID = buffer.ReadString();
      if ((flag & 1 << 2) != 0) ItemAmount = buffer.ReadInt32();
    }

    #endregion

    #region implement interface - INotifyPropertyChanged

    public event Action<object, string> PropertyChanged;

    protected void NotifyPropertyChanged(string propertyName)
    {
      var handler = PropertyChanged;
      if (handler != null) handler(this, propertyName);
    }

    #endregion
  }
}
