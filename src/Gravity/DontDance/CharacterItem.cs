/*
 * Network message for one character item, carrying its ID and a new-item flag as a mask byte
 * followed by only the fields whose bits are set. Setter indices 0 and 1 are the bits that
 * Serialize writes and Deserialize tests. Every setter raises PropertyChanged after SetProperty.
 */
using Gravity.DataBinding;
using Lidgren.Network;
using Newtonsoft.Json;
using System;

namespace Gravity.DontDance
{
  [MessageCodeGeneration(true, true)]
  public class CharacterItem : MarkableObject, IMessage, INotifyPropertyChanged
  {
    #region reactive property - ItemID

    private string itemID;

    public string ItemID
    {
      get { return itemID; }
      set
      {
        this.SetProperty(ref this.itemID, value, 0);
        NotifyPropertyChanged("ItemID");
      }
    }

    #endregion
    #region reactive property - IsNewFlag

    private bool isNewFlag;

    public bool IsNewFlag
    {
      get { return isNewFlag; }
      set
      {
        this.SetProperty(ref this.isNewFlag, value, 1);
        NotifyPropertyChanged("IsNewFlag");
      }
    }

    #endregion
    #region implement method - Serialize

    public void Serialize(NetBuffer buffer)
    {
      // Example: when only IsNewFlag is set, the output is byte 2 followed by one Boolean.
      buffer.Write((byte)dirtyFlags);

      if ((dirtyFlags & 1 << 0) != 0) buffer.Write(ItemID);
      if ((dirtyFlags & 1 << 1) != 0) buffer.Write(IsNewFlag);

      dirtyFlags = 0;
    }

    #endregion

    #region implement method - Deserialize

    public void Deserialize(NetBuffer buffer)
    {
      byte flag = buffer.ReadByte();
      if ((flag & 1 << 0) != 0) ItemID = buffer.ReadString();
      // A field whose bit is clear keeps its current value, since no setter runs for it.
      if ((flag & 1 << 1) != 0) IsNewFlag = buffer.ReadBoolean();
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
