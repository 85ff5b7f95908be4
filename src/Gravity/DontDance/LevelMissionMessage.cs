/*
 * Mission progress message that adds a level number to the mission ID, current value and state,
 * and implements IMissionMessage. Setter indices 0–3 are bits in a leading mask byte. Serialize
 * writes only the flagged fields and then clears the mask. Deserialize reads the fields back in
 * the same order through the setters.
 */
using Gravity.DataBinding;
using Lidgren.Network;
using Newtonsoft.Json;
using System;

namespace Gravity.DontDance
{
  [MessageCodeGeneration(true, true)]
  public class LevelMissionMessage : MarkableObject, IMessage, INotifyPropertyChanged, IMissionMessage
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

    #region reactive property - Level

    private int level;

    public int Level
    {
      get { return level; }
      set
      {
        // Level takes bit 1, so CurrentValue and State sit at bits 2 and 3 here, one higher than
        // in MissionMessage. The two layouts cannot be read as each other.
        this.SetProperty(ref this.level, value, 1);
        NotifyPropertyChanged("Level");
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
        this.SetProperty(ref this.currentValue, value, 2);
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
        this.SetProperty(ref this.state, value, 3);
        this.NotifyPropertyChanged("State");
      }
    }
    #endregion
    #region implement method - Serialize

    public void Serialize(NetBuffer buffer)
    {
      buffer.Write((byte)dirtyFlags);

      if ((dirtyFlags & 1 << 0) != 0) buffer.Write(MissionID);
      if ((dirtyFlags & 1 << 1) != 0) buffer.Write(Level);
      if ((dirtyFlags & 1 << 2) != 0) buffer.Write(CurrentValue);
      // State is written as its Int32 value. Example: all four fields set gives mask 15, followed
      // by four Int32 values.
      if ((dirtyFlags & 1 << 3) != 0) buffer.Write((int)State);
      dirtyFlags = 0;
    }

    #endregion

    #region implement method - Deserialize

    public void Deserialize(NetBuffer buffer)
    {
      byte flag = buffer.ReadByte();
      if ((flag & 1 << 0) != 0) MissionID = buffer.ReadInt32();
      if ((flag & 1 << 1) != 0) Level = buffer.ReadInt32();
      if ((flag & 1 << 2) != 0) CurrentValue = buffer.ReadInt32();
      // Deserialize assigns through the public setters, so each received field raises
      // PropertyChanged for itself.
      if ((flag & 1 << 3) != 0) State = (MissionState)buffer.ReadInt32();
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
