/*
 * Per-level record of ID, best and last star ratings, best score and unlock state, sent as a delta
 * message. Five setters pass indices 0–4 to SetProperty and raise PropertyChanged. Serialize
 * writes a byte of those bits, then only the matching fields, with the three enum fields as Int32,
 * and then clears the mask. Deserialize mirrors that order and casts the Int32 values back to
 * their enums.
 */
using Gravity.DataBinding;
using Lidgren.Network;
using Newtonsoft.Json;
using System;

namespace Gravity.DontDance
{
  [MessageCodeGeneration(true, true)]
  public class LevelState : MarkableObject, IMessage, INotifyPropertyChanged
  {
    #region reactive property - LevelID

    private int levelID;

    public int LevelID
    {
      get { return levelID; }
      set
      {
        this.SetProperty(ref this.levelID, value, 0);
        NotifyPropertyChanged("LevelID");
      }
    }

    #endregion
    #region reactive property - BestStarLevel

    private LevelStarNumber bestStarLevel;

    public LevelStarNumber BestStarLevel
    {
      get { return bestStarLevel; }
      set
      {
        // BestStarLevel and LastStarLevel share an enum type but use separate bits 1 and 2, so
        // updating one does not resend the other.
        this.SetProperty(ref this.bestStarLevel, value, 1);
        NotifyPropertyChanged("BestStarLevel");
      }
    }

    #endregion
    #region reactive property - LastStarLevel

    private LevelStarNumber lastStarLevel;

    public LevelStarNumber LastStarLevel
    {
      get { return lastStarLevel; }
      set
      {
        this.SetProperty(ref this.lastStarLevel, value, 2);
        NotifyPropertyChanged("LastStarLevel");
      }
    }

    #endregion
    #region reactive property - BestScore

    private int bestScore;

    public int BestScore
    {
      get { return bestScore; }
      set
      {
        this.SetProperty(ref this.bestScore, value, 3);
        NotifyPropertyChanged("BestScore");
      }
    }

    #endregion

    #region reactive property - UnlockState

    private LevelUnlockState unlockState;

    public LevelUnlockState UnlockState
    {
      get { return unlockState; }
      set
      {
        this.SetProperty(ref this.unlockState, value, 4);
        this.NotifyPropertyChanged("UnlockState");
      }
    }

    #endregion

    #region implement method - Serialize

    public void Serialize(NetBuffer buffer)
    {
      // Example: a new best score together with its star rating sets bits 1 and 3. That gives mask
      // 0b1010 = 10, followed by the rating as Int32 and then the score.
      buffer.Write((byte)dirtyFlags);
      if ((dirtyFlags & 1 << 0) != 0) buffer.Write(LevelID);
      if ((dirtyFlags & 1 << 1) != 0) buffer.Write((int)BestStarLevel);
      if ((dirtyFlags & 1 << 2) != 0) buffer.Write((int)LastStarLevel);
      if ((dirtyFlags & 1 << 3) != 0) buffer.Write(BestScore);
      if ((dirtyFlags & 1 << 4) != 0) buffer.Write((int)UnlockState);
      // Reset after writing, so the next call sends only the changes made after this one.
      dirtyFlags = 0;
    }

    #endregion

    #region implement method - Deserialize

    public void Deserialize(NetBuffer buffer)
    {
      byte flag = buffer.ReadByte();
      if ((flag & 1 << 0) != 0) LevelID = buffer.ReadInt32();
      // A value outside the enum's defined members is kept as cast, since no range check is made
      // here.
      if ((flag & 1 << 1) != 0) BestStarLevel = (LevelStarNumber)buffer.ReadInt32();
      if ((flag & 1 << 2) != 0) LastStarLevel = (LevelStarNumber)buffer.ReadInt32();
      if ((flag & 1 << 3) != 0) BestScore = buffer.ReadInt32();
      if ((flag & 1 << 4) != 0) UnlockState = (LevelUnlockState)buffer.ReadInt32();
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
