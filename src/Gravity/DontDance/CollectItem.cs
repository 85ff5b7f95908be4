/*
 * Holds one collectible item's ID and new-item flag, raising PropertyChanged on every set. It
 * serializes only the fields marked changed. Each setter hands a field index to SetProperty,
 * Serialize turns the marked fields into a one-byte mask ahead of their values, and Deserialize
 * reads that same layout back.
 */
using System;
using Gravity;
using Gravity.DataBinding;
using Lidgren.Network;

namespace Gravity.DontDance
{
    [MessageCodeGeneration(true, true)]
    public class CollectItem : MarkableObject, IMessage, INotifyPropertyChanged
    {
        int itemID;
        public int ItemID
        {
            get { return itemID; }
            set
            {
                // Index 0 is paired with the mask 1 tested for ItemID in Serialize and
                // Deserialize; if one is renumbered, the other must change with it.
                SetProperty(ref itemID, value, 0);
                NotifyPropertyChanged("ItemID");
            }
        }

        bool isNewFlag;
        public bool IsNewFlag
        {
            get { return isNewFlag; }
            set
            {
                SetProperty(ref isNewFlag, value, 1);
                NotifyPropertyChanged("IsNewFlag");
            }
        }

        public void Serialize(NetBuffer buffer)
        {
            // Only the low 8 bits of dirtyFlags go out. If only IsNewFlag changed, the mask is 2
            // and a single bool follows it.
            buffer.Write((byte)dirtyFlags);
            if ((dirtyFlags & 1) != 0)
            {
                buffer.Write(ItemID);
            }
            if ((dirtyFlags & 2) != 0)
            {
                buffer.Write(IsNewFlag);
            }
            // The flags are cleared after writing, so the next call sends only fields set since
            // this one.
            dirtyFlags = 0;
        }

        public void Deserialize(NetBuffer buffer)
        {
            // A field whose bit is clear keeps its current value. Fields that are read are
            // assigned through their properties, so each one raises PropertyChanged.
            byte flags = buffer.ReadByte();
            if ((flags & 1) != 0)
            {
                ItemID = buffer.ReadInt32();
            }
            if ((flags & 2) != 0)
            {
                IsNewFlag = buffer.ReadBoolean();
            }
        }

        public event Action<object, string> PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, propertyName);
            }
        }

    }
}
