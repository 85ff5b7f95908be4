/*
 * Single-field message holding a PackageCategoryFlag value, sent as a mask byte plus, when bit 0
 * is set, the value as an Int32. PlayerMessage holds one instance and writes it after its own
 * fields.
 */
using Gravity.DataBinding;
using Lidgren.Network;
using Newtonsoft.Json;
using System;

namespace Gravity.DontDance
{
  [MessageCodeGeneration(true, true)]
  public class PaymentStateMessage : MarkableObject, IMessage, INotifyPropertyChanged
  {
    #region reactive property - PackageFlag

    private PackageCategoryFlag packageFlag;

    public PackageCategoryFlag PackageFlag
    {
      get { return packageFlag; }
      set
      {
        this.SetProperty(ref this.packageFlag, value, 0);
        NotifyPropertyChanged("PackageFlag");
      }
    }

    #endregion
    #region implement method - Serialize

    public void Serialize(NetBuffer buffer)
    {
      buffer.Write((byte)dirtyFlags);
      // With the bit clear, the whole message is one zero byte.
      if ((dirtyFlags & 1 << 0) != 0) buffer.Write((int)PackageFlag);
      dirtyFlags = 0;
    }

    #endregion

    #region implement method - Deserialize

    public void Deserialize(NetBuffer buffer)
    {
      byte flag = buffer.ReadByte();
      // The Int32 is cast back to PackageCategoryFlag without a check.
      if ((flag & 1 << 0) != 0) PackageFlag = (PackageCategoryFlag)buffer.ReadInt32();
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
