/*
 * Holds one advertisement item's ID, view count, start time and state as a network message that
 * sends only the fields marked in a mask. Each setter passes a field index to SetProperty and then
 * raises PropertyChanged. Serialize writes a mask byte whose bits use those same indices, then
 * only the flagged fields in index order. Deserialize reads them back in that order through the
 * setters.
 */
using Gravity.DataBinding;
using Lidgren.Network;
using Newtonsoft.Json;
using System;

namespace Gravity.DontDance
{
  [MessageCodeGeneration(true, true)]
  public class AdvertisementItemState : MarkableObject, IMessage, INotifyPropertyChanged
  {
    #region reactive property - ItemID

    private string itemID;

    public string ItemID
    {
      get { return itemID; }
      set
      {
        // Index 0 is the bit that Serialize and Deserialize test for ItemID. A setter's index and
        // its bit in both methods must stay equal.
        this.SetProperty(ref this.itemID, value, 0);
        // Raised on every assignment, including the ones Deserialize makes, because the call does
        // not depend on what SetProperty did.
        NotifyPropertyChanged("ItemID");
      }
    }

    #endregion
    #region reactive property - ViewCount

    private int viewCount;

    public int ViewCount
    {
      get { return viewCount; }
      set
      {
        this.SetProperty(ref this.viewCount, value, 1);
        NotifyPropertyChanged("ViewCount");
      }
    }

    #endregion
    #region reactive property - StartTime

    private DateTime startTime;

    public DateTime StartTime
    {
      get { return startTime; }
      set
      {
        this.SetProperty(ref this.startTime, value, 2);
        NotifyPropertyChanged("StartTime");
      }
    }

    #endregion

    #region reactive property - ItemState

    private AdsItemSate itemState;

    public AdsItemSate ItemState
    {
      get { return itemState; }
      set
      {
        this.SetProperty(ref this.itemState, value, 3);
        this.NotifyPropertyChanged("ItemState");
      }
    }

    #endregion
    #region implement method - Serialize

    public void Serialize(NetBuffer buffer)
    {
      // The mask goes first as one byte, so only bits 0–7 can be carried; this class uses bits
      // 0–3. Example: ViewCount and ItemState set gives 0b1010 = 10, followed by an Int32 count
      // and an Int32 state.
      buffer.Write((byte)dirtyFlags);
      if ((dirtyFlags & 1 << 0) != 0) buffer.Write(ItemID);
      if ((dirtyFlags & 1 << 1) != 0) buffer.Write(ViewCount);
      if ((dirtyFlags & 1 << 2) != 0) buffer.Write(StartTime);
      if ((dirtyFlags & 1 << 3) != 0) buffer.Write((int)ItemState);
      // Cleared after writing, so a second call with no new changes emits only a zero byte.
      dirtyFlags = 0;
    }

    #endregion

    #region implement method - Deserialize

    public void Deserialize(NetBuffer buffer)
    {
      byte flag = buffer.ReadByte();
      if ((flag & 1 << 0) != 0) ItemID = buffer.ReadString();
      if ((flag & 1 << 1) != 0) ViewCount = buffer.ReadInt32();
      if ((flag & 1 << 2) != 0) StartTime = buffer.ReadDateTime();
      // The enum travels as its Int32 value and is cast back without a range check.
      if ((flag & 1 << 3) != 0) ItemState = (AdsItemSate)buffer.ReadInt32();
    }

    #endregion

    #region implement interface - INotifyPropertyChanged

    public event Action<object, string> PropertyChanged;

    protected void NotifyPropertyChanged(string propertyName)
    {
      // Copying to a local first means a subscriber removed between the null check and the call
      // cannot cause a null invocation.
      var handler = PropertyChanged;
      if (handler != null) handler(this, propertyName);
    }

    #endregion
  }
}
