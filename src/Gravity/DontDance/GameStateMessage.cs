    /*
     * Holds a player's ladder group, ladder score and level and sends them as deltas. Setters pass
     * field indexes 0, 1 and 2 to SetProperty, and Serialize pairs those fields with mask bits 1,
     * 2 and 4. Serialize writes the mask byte, then each marked field in declaration order, then
     * clears the mask. Deserialize reads the mask and assigns only the fields whose bits are set.
     */
    using System;
    using Lidgren.Network;
    using Gravity.DataBinding;

    namespace Gravity.DontDance
    {
        [MessageCodeGeneration(true, true)]
        public class GameStateMessage : MarkableObject, IMessage, INotifyPropertyChanged
        {
            private LadderTournamentGroup ladderGroup;
            private long ladderScore;
            private int playerLevel;
       
            public LadderTournamentGroup LadderGroup
            {
                get{ return this.ladderGroup; }
                // PropertyChanged is raised on every assignment, including assignments made by
                // Deserialize.
                set{ this.SetProperty(ref this.ladderGroup, value, 0); NotifyPropertyChanged("LadderGroup");}
            }
        
            public long LadderScore
            {
                get{ return this.ladderScore; }
                set{ this.SetProperty(ref this.ladderScore, value, 1); NotifyPropertyChanged("LadderScore");}
            }
        
            public int PlayerLevel
            {
                get{ return this.playerLevel; }
                set{ this.SetProperty(ref this.playerLevel, value, 2); NotifyPropertyChanged("PlayerLevel");}
            }
        
            /// <summary>
            /// For example, after setting LadderScore and PlayerLevel, this writes mask 6, then an
            /// 8-byte long, then a 4-byte int.
            /// </summary>
            public void Serialize(NetBuffer buffer)
            {
                buffer.Write((byte)(this.dirtyFlags));
                
                if((this.dirtyFlags & 1) != 0)
                {
                    // The enum goes over the wire as an Int32, and Deserialize casts that Int32
                    // back.
                    buffer.Write((int)(this.LadderGroup));
                }
                
                if((this.dirtyFlags & 2) != 0)
                {
                    // LadderScore is a long, so Deserialize must read it with ReadInt64 to keep
                    // later fields aligned.
                    buffer.Write(this.LadderScore);
                }
                
                if((this.dirtyFlags & 4) != 0)
                {
                    buffer.Write(this.PlayerLevel);
                }
                
                this.dirtyFlags = 0;
            }
        
            public void Deserialize(NetBuffer buffer)
            {
                // Only one byte is read for the mask, so this message can flag at most eight
                // fields.
                var changedFlag = buffer.ReadByte();
                
                if ((changedFlag & 1) != 0)
                {
                    this.LadderGroup = (LadderTournamentGroup)buffer.ReadInt32();
                }
                
                if ((changedFlag & 2) != 0)
                {
                    this.LadderScore = buffer.ReadInt64();
                }
                
                if ((changedFlag & 4) != 0)
                {
                    this.PlayerLevel = buffer.ReadInt32();
                }
            }
        
            public event Action<object, string> PropertyChanged;
        
            protected void NotifyPropertyChanged(string propertyName)
            {
                var evt = this.PropertyChanged;
                if (evt != null)
                {
                    evt(this, propertyName);
                }
            }
        }
    }
