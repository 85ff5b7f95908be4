    /*
     * Holds three account strings and sends them over the network as deltas. Each property setter
     * records a change through SetProperty with the field's index and then raises PropertyChanged.
     * Serialize writes a one-byte change mask followed by only the marked fields, then clears the
     * mask. Deserialize reads the same layout back through the property setters.
     */
    using System;
    using Lidgren.Network;
    using Gravity.DataBinding;

    namespace Gravity.DontDance
    {
        [MessageCodeGeneration(true, true)]
        public class AccountMessage : MarkableObject, IMessage, INotifyPropertyChanged
        {
            /// <summary>
            /// Fields are written and read in declaration order, so UserID, Username and Icon must
            /// keep matching mask bits 1, 2 and 4 on both sides.
            /// </summary>
            private string userID;
            private string username;
            private string icon;
       
            public string UserID
            {
                get{ return this.userID; }
                // PropertyChanged is raised after every assignment, whatever SetProperty decided
                // about the value.
                set{ this.SetProperty(ref this.userID, value, 0); NotifyPropertyChanged("UserID");}
            }
        
            public string Username
            {
                get{ return this.username; }
                set{ this.SetProperty(ref this.username, value, 1); NotifyPropertyChanged("Username");}
            }
        
            public string Icon
            {
                get{ return this.icon; }
                set{ this.SetProperty(ref this.icon, value, 2); NotifyPropertyChanged("Icon");}
            }
        
            /// <summary>
            /// For example, if only Username was set since the last call, this writes mask 2 and
            /// then one string, and the next call writes mask 0 alone.
            /// </summary>
            public void Serialize(NetBuffer buffer)
            {
                buffer.Write((byte)(this.dirtyFlags));
                
                if((this.dirtyFlags & 1) != 0)
                {
                    buffer.Write(this.UserID);
                }
                
                if((this.dirtyFlags & 2) != 0)
                {
                    buffer.Write(this.Username);
                }
                
                if((this.dirtyFlags & 4) != 0)
                {
                    buffer.Write(this.Icon);
                }
                
                this.dirtyFlags = 0;
            }
        
            public void Deserialize(NetBuffer buffer)
            {
                // Fields whose bits are clear keep their current local values.
                var changedFlag = buffer.ReadByte();
                
                if ((changedFlag & 1) != 0)
                {
                    this.UserID = buffer.ReadString();
                }
                
                if ((changedFlag & 2) != 0)
                {
                    this.Username = buffer.ReadString();
                }
                
                if ((changedFlag & 4) != 0)
                {
                    this.Icon = buffer.ReadString();
                }
            }
        
            public event Action<object, string> PropertyChanged;
        
            protected void NotifyPropertyChanged(string propertyName)
            {
                // The delegate is copied first so that a handler unsubscribing between the null
                // check and the call cannot cause a null invocation.
                var evt = this.PropertyChanged;
                if (evt != null)
                {
                    evt(this, propertyName);
                }
            }
        }
    }
