/*
 * Network message holding a chapter's ID and its counts of finished and unlocked levels, all as
 * Int32. Setters pass indices 0–2 to SetProperty and then raise PropertyChanged. Serialize emits a
 * one-byte mask of those indices, followed by only the flagged values, and then clears the mask.
 * Deserialize reads the mask and assigns the listed values through the setters, so listeners are
 * notified of each received field.
 */
using Gravity.DataBinding;
using Lidgren.Network;
using System;

namespace Gravity.DontDance
{
  [MessageCodeGeneration(true, true)]
  public class LevelChapterState : MarkableObject, IMessage, INotifyPropertyChanged
  {
    #region reactive property - LevelChapterID

    private int levelChapterID;

    public int LevelChapterID
    {
      get { return levelChapterID; }
      set
      {
        this.SetProperty(ref this.levelChapterID, value, 0);
        NotifyPropertyChanged("LevelChapterID");
      }
    }

    #endregion
    #region reactive property - FinishLevelAmount

    private int finishLevelAmount;

    public int FinishLevelAmount
    {
      get { return finishLevelAmount; }
      set
      {
        this.SetProperty(ref this.finishLevelAmount, value, 1);
        NotifyPropertyChanged("FinishLevelAmount");
      }
    }

    #endregion
    #region reactive property - UnlockLevelAmount

    private int unlockLevelAmount;

    public int UnlockLevelAmount
    {
      get { return unlockLevelAmount; }
      set
      {
        this.SetProperty(ref this.unlockLevelAmount, value, 2);
        NotifyPropertyChanged("UnlockLevelAmount");
      }
    }

    #endregion

    #region implement method - Serialize

    public void Serialize(NetBuffer buffer)
    {
      // Example: FinishLevelAmount and UnlockLevelAmount changed gives mask 0b110 = 6, followed by
      // two Int32 values, or eight bytes after the mask.
      buffer.Write((byte)dirtyFlags);

      if ((dirtyFlags & 1 << 0) != 0) buffer.Write(LevelChapterID);
      if ((dirtyFlags & 1 << 1) != 0) buffer.Write(FinishLevelAmount);
      if ((dirtyFlags & 1 << 2) != 0) buffer.Write(UnlockLevelAmount);
      dirtyFlags = 0;
    }

    #endregion

    #region implement method - Deserialize

    public void Deserialize(NetBuffer buffer)
    {
      // Reads must follow the same bit order as the writes in Serialize. Beyond the mask, nothing
      // in the stream marks which value is which.
      byte flags = buffer.ReadByte();
      if ((flags & 1 << 0) != 0) LevelChapterID = buffer.ReadInt32();
      if ((flags & 1 << 1) != 0) FinishLevelAmount = buffer.ReadInt32();
      if ((flags & 1 << 2) != 0) UnlockLevelAmount = buffer.ReadInt32();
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
