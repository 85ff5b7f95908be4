/*
 * Player profile and progress sent as a delta message. It carries identity strings, two currency
 * balances, scores, level, selected cosmetics, gacha and sign-in data, and a nested
 * PaymentStateMessage. Eighteen setters pass indices 0–17 to SetProperty and raise
 * PropertyChanged; since those indices go past 7, Deserialize reads the mask as a 32-bit integer
 * rather than a byte. Serialize writes the mask and then the flagged fields in index order, clears
 * the mask, and always appends the nested payment message. Deserialize reads in that same order
 * and fills the existing nested instance.
 */
using Gravity.DataBinding;
using Lidgren.Network;
using Newtonsoft.Json;
using System;

namespace Gravity.DontDance
{
  [MessageCodeGeneration(true, true)]
  public class PlayerMessage : MarkableObject, IMessage, INotifyPropertyChanged
  {
    #region reactive property - UserID

    private string userID;

    public string UserID
    {
      get { return userID; }
      set
      {
        this.SetProperty(ref this.userID, value, 0);
        NotifyPropertyChanged("UserID");
      }
    }

    #endregion
    #region reactive property - Username

    private string username;

    public string Username
    {
      get { return username; }
      set
      {
        this.SetProperty(ref this.username, value, 1);
        NotifyPropertyChanged("Username");
      }
    }

    #endregion
    #region reactive property - UserIcon

    private string userIcon;

    public string UserIcon
    {
      get { return userIcon; }
      set
      {
        this.SetProperty(ref this.userIcon, value, 2);
        NotifyPropertyChanged("UserIcon");
      }
    }

    #endregion
    #region reactive property - Gold

    /// <summary>
    /// The balance is held as ObscuredLong while the property exposes long. Serialize writes it
    /// through the property as a 64-bit value, and Deserialize reads it back with ReadInt64.
    /// </summary>
    [MessagePropertyType(typeof(long))]
    private ObscuredLong gold;

    public long Gold
    {
      get { return gold; }
      set
      {
        this.SetProperty(ref this.gold, value, 3);
        NotifyPropertyChanged("Gold");
      }
    }

    #endregion
    #region reactive property - Diamond

    [MessagePropertyType(typeof(long))]
    private ObscuredLong diamond;

    public long Diamond
    {
      get { return diamond; }
      set
      {
        this.SetProperty(ref this.diamond, value, 4);
        NotifyPropertyChanged("Diamond");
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
        this.SetProperty(ref this.bestScore, value, 5);
        NotifyPropertyChanged("BestScore");
      }
    }

    #endregion
    #region reactive property - LadderScore

    /// <summary>
    /// Unlike Gold and Diamond, this long is stored as a plain field, but it is still sent and read
    /// as 64 bits.
    /// </summary>
    private long ladderScore;

    public long LadderScore
    {
      get { return ladderScore; }
      set
      {
        this.SetProperty(ref this.ladderScore, value, 6);
        NotifyPropertyChanged("LadderScore");
      }
    }

    #endregion
    #region reactive property - PlayerLevel

    private int playerLevel;

    public int PlayerLevel
    {
      get { return playerLevel; }
      set
      {
        this.SetProperty(ref this.playerLevel, value, 7);
        NotifyPropertyChanged("PlayerLevel");
      }
    }

    #endregion
    #region reactive property - ClaimPlayerLevelFlag

    private bool claimPlayerLevelFlag;

    public bool ClaimPlayerLevelFlag
    {
      get { return claimPlayerLevelFlag; }
      set
      {
        // Index 8 is the first one above 7, so from this field on the bits only fit in a mask
        // wider than one byte.
        this.SetProperty(ref this.claimPlayerLevelFlag, value, 8);
        NotifyPropertyChanged("ClaimPlayerLevelFlag");
      }
    }

    #endregion
    #region reactive property - SelectedCharacter

    private string selectedCharacter;

    public string SelectedCharacter
    {
      get { return selectedCharacter; }
      set
      {
        this.SetProperty(ref this.selectedCharacter, value, 9);
        NotifyPropertyChanged("SelectedCharacter");
      }
    }

    #endregion
    #region reactive property - SelectedTrail

    private string selectedTrail;

    public string SelectedTrail
    {
      get { return selectedTrail; }
      set
      {
        this.SetProperty(ref this.selectedTrail, value, 10);
        NotifyPropertyChanged("SelectedTrail");
      }
    }

    #endregion
    #region reactive property - SelectedRoad

    private string selectedRoad;

    public string SelectedRoad
    {
      get { return selectedRoad; }
      set
      {
        this.SetProperty(ref this.selectedRoad, value, 11);
        NotifyPropertyChanged("SelectedRoad");
      }
    }

    #endregion
    #region reactive property - TreasureGrade

    private GachaboxType treasureGrade;

    public GachaboxType TreasureGrade
    {
      get { return treasureGrade; }
      set
      {
        this.SetProperty(ref this.treasureGrade, value, 12);
        NotifyPropertyChanged("TreasureGrade");
      }
    }

    #endregion
    #region reactive property - PaymentState

    /// <summary>
    /// Not a flagged property. The setter only stores the reference, so it sets no bit and raises
    /// no PropertyChanged, and the message is sent whole after the flagged fields on every
    /// Serialize.
    /// </summary>
    private PaymentStateMessage paymentState;

    public PaymentStateMessage PaymentState
    {
      get { return paymentState; }
      set
      {
        // Replacing the instance here changes which object Deserialize reads into, because
        // Deserialize passes the current field to ReadMessage.
        paymentState = value;
        
      }
    }

    #endregion
    #region reactive property - AdsGachaboxCount

    private int adsGachaboxCount;

    public int AdsGachaboxCount
    {
      get { return adsGachaboxCount; }
      set
      {
        // Index 13 follows SelectedRoad's 12, because PaymentState, which sits between them in the
        // file, takes no index.
        this.SetProperty(ref this.adsGachaboxCount, value, 13);
        NotifyPropertyChanged("AdsGachaboxCount");
      }
    }

    #endregion

    #region reactive property - LastSignTime

    private DateTime lastSignTime;

    public DateTime LastSignTime
    {
      get { return lastSignTime; }
      set
      {
        // Written with Write and read back with ReadDateTime, so those two must agree on the
        // encoding.
        this.SetProperty(ref this.lastSignTime, value, 14);
        NotifyPropertyChanged("LastSignTime");
      }
    }

    #endregion
    #region reactive property - SignDays

    private int signDays;

    public int SignDays
    {
      get { return signDays; }
      set
      {
        this.SetProperty(ref this.signDays, value, 15);
        NotifyPropertyChanged("SignDays");
      }
    }

    #endregion
    #region reactive property - FreeReviveFlag

    private bool freeReviveFlag;

    public bool FreeReviveFlag
    {
      get { return freeReviveFlag; }
      set
      {
        this.SetProperty(ref this.freeReviveFlag, value, 16);
        NotifyPropertyChanged("FreeReviveFlag");
      }
    }

    #endregion
    #region reactive property - MaxLevel
    private int maxLevel;

    public int MaxLevel
    {
      get { return maxLevel; }
      set
      {
        this.SetProperty(ref this.maxLevel, value, 17);
        this.NotifyPropertyChanged("MaxLevel");
      }
    }
    #endregion
    #region implement method - Serialize

    public void Serialize(NetBuffer buffer)
    {
      // Deserialize reads this mask with ReadInt32, so what is written here must be 32 bits wide.
      // Example: Gold and SignDays changed gives (1<<3)|(1<<15) = 8 + 32768 = 32776.
      buffer.Write(dirtyFlags);

      if ((dirtyFlags & 1 << 0) != 0) buffer.Write(UserID);
      if ((dirtyFlags & 1 << 1) != 0) buffer.Write(Username);
      if ((dirtyFlags & 1 << 2) != 0) buffer.Write(UserIcon);
      if ((dirtyFlags & 1 << 3) != 0) buffer.Write(Gold);
      if ((dirtyFlags & 1 << 4) != 0) buffer.Write(Diamond);
      if ((dirtyFlags & 1 << 5) != 0) buffer.Write(BestScore);
      if ((dirtyFlags & 1 << 6) != 0) buffer.Write(LadderScore);
      if ((dirtyFlags & 1 << 7) != 0) buffer.Write(PlayerLevel);
      if ((dirtyFlags & 1 << 8) != 0) buffer.Write(ClaimPlayerLevelFlag);
      if ((dirtyFlags & 1 << 9) != 0) buffer.Write(SelectedCharacter);
      if ((dirtyFlags & 1 << 10) != 0) buffer.Write(SelectedTrail);
      if ((dirtyFlags & 1 << 11) != 0) buffer.Write(SelectedRoad);
      if ((dirtyFlags & 1 << 12) != 0) buffer.Write((int)TreasureGrade);
      if ((dirtyFlags & 1 << 13) != 0) buffer.Write(AdsGachaboxCount);
      if ((dirtyFlags & 1 << 14) != 0) buffer.Write(LastSignTime);
      if ((dirtyFlags & 1 << 15) != 0) buffer.Write(SignDays);
      if ((dirtyFlags & 1 << 16) != 0) buffer.Write(FreeReviveFlag);
      if ((dirtyFlags & 1 << 17) != 0) buffer.Write(MaxLevel);

      // The mask is reset before the payment message is appended. Because that message follows
      // every flagged field, a reader must consume the fields first.
      dirtyFlags = 0;
      // Written on every call, even when no field of this object changed, so output with an empty
      // mask still carries the payment message.
      buffer.WriteMessage(paymentState);
    }

    #endregion

    #region implement method - Deserialize

    public void Deserialize(NetBuffer buffer)
    {
      // Bits 18 and above are never tested, so any that are set are ignored.
      int flags = buffer.ReadInt32();

      if ((flags & 1 << 0) != 0) UserID = buffer.ReadString();
      if ((flags & 1 << 1) != 0) Username = buffer.ReadString();
      if ((flags & 1 << 2) != 0) UserIcon = buffer.ReadString();
      // Assigned through the long setter, which stores the value into the ObscuredLong field.
      if ((flags & 1 << 3) != 0) Gold = buffer.ReadInt64();
      if ((flags & 1 << 4) != 0) Diamond = buffer.ReadInt64();
      if ((flags & 1 << 5) != 0) BestScore = buffer.ReadInt32();
      if ((flags & 1 << 6) != 0) LadderScore = buffer.ReadInt64();
      if ((flags & 1 << 7) != 0) PlayerLevel = buffer.ReadInt32();
      if ((flags & 1 << 8) != 0) ClaimPlayerLevelFlag = buffer.ReadBoolean();
      if ((flags & 1 << 9) != 0) SelectedCharacter = buffer.ReadString();
      if ((flags & 1 << 10) != 0) SelectedTrail = buffer.ReadString();
      if ((flags & 1 << 11) != 0) SelectedRoad = buffer.ReadString();
      if ((flags & 1 << 12) != 0) TreasureGrade = (GachaboxType)buffer.ReadInt32();
      if ((flags & 1 << 13) != 0) AdsGachaboxCount = buffer.ReadInt32();
      if ((flags & 1 << 14) != 0) LastSignTime = buffer.ReadDateTime();
      if ((flags & 1 << 15) != 0) SignDays = buffer.ReadInt32();
      if ((flags & 1 << 16) != 0) FreeReviveFlag = buffer.ReadBoolean();
      if ((flags & 1 << 17) != 0) MaxLevel = buffer.ReadInt32();

      // Passes the current instance to ReadMessage instead of assigning a new one. This must come
      // last, matching its place in Serialize.
      buffer.ReadMessage(paymentState);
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

    public PlayerMessage()
    {
      // Created here so that Serialize and Deserialize have an instance to hand to WriteMessage
      // and ReadMessage from the start.
      this.paymentState = new PaymentStateMessage();
    }
  }
}
