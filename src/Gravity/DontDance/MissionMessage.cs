/*
 * Mission progress message with ID, current value and state, implementing IMissionMessage. Setter
 * indices 0–2 match the bits of the leading mask byte that Serialize writes and Deserialize tests.
 * Only flagged fields follow the mask, and the mask is cleared after each write.
 */
using Gravity.DataBinding;
using Lidgren.Network;
using Newtonsoft.Json;
using System;

namespace Gravity.DontDance
{
  [MessageCodeGeneration(true, true)]
  public class MissionMessage : MarkableObject, IMessage, INotifyPropertyChanged, IMissionMessage
  {
    #region reactive property - MissionID

    private int missionID;

    public int MissionID
    {
      get { return missionID; }
      set
      {
        this.SetProperty(ref this.missionID, value, 0);
        NotifyPropertyChanged("MissionID");
      }
    }

    #endregion
    #region reactive property - CurrentValue

    private int currentValue;

    public int CurrentValue
    {
      get { return currentValue; }
      set
      {
        this.SetProperty(ref this.currentValue, value, 1);
        NotifyPropertyChanged("CurrentValue");
      }
    }

    #endregion
    #region reactive property - State
    private MissionState state;

    public MissionState State
    {
      get { return state; }
      set
      {
        // State uses bit 2 here, while LevelMissionMessage uses bit 3 for its State because of its
        // extra Level field.
        this.SetProperty(ref this.state, value, 2);
        this.NotifyPropertyChanged("State");
      }
    }
    #endregion
    #region implement method - Serialize

    public void Serialize(NetBuffer buffer)
    {
      buffer.Write((byte)dirtyFlags);

      if ((dirtyFlags & 1 << 0) != 0) buffer.Write(MissionID);
      if ((dirtyFlags & 1 << 1) != 0) buffer.Write(CurrentValue);
      // Example: CurrentValue and State changed gives mask 6, followed by two Int32 values.
      if ((dirtyFlags & 1 << 2) != 0) buffer.Write((int)State);
      dirtyFlags = 0;
    }

    #endregion

    #region implement method - Deserialize

    public void Deserialize(NetBuffer buffer)
    {
      byte flag = buffer.ReadByte();
      if ((flag & 1 << 0) != 0) MissionID = buffer.ReadInt32();
      if ((flag & 1 << 1) != 0) CurrentValue = buffer.ReadInt32();
      // A field whose bit is clear is left untouched and raises no notification.
      if ((flag & 1 << 2) != 0) State = (MissionState)buffer.ReadInt32();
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
