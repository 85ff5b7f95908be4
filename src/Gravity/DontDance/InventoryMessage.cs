    /*
     * Carries a player's inventory: four dictionaries of items and two reward-target items. Unlike
     * the other messages here, Serialize writes no mask byte. It always writes all six parts in a
     * fixed order: the four dictionaries through WriteMessageDictionaryDelta, then the two reward
     * items through WriteMessage. Deserialize reads the same six parts in the same order into the
     * existing instances.
     */
    using System;
    using Lidgren.Network;
    using System.Collections.Generic;
    using Gravity.DataBinding;

    namespace Gravity.DontDance
    {
        [MessageCodeGeneration(true, true)]
        public partial class InventoryMessage : MarkableObject, IMessage, INotifyPropertyChanged
        {
            private TargetRewardItem gachaboxTargetRewardItem;
            private TargetRewardItem dailyRewardTargetItem;
            /// <summary>
            /// The observable dictionaries are the ones exposed to callers and the ones Deserialize
            /// fills.
            /// </summary>
            private ObservableDictionary<string, CharacterItem> characterItems;
            private ObservableDictionary<string, CharacterItem> tailItems;
            private ObservableDictionary<string, CharacterItem> roadItems;
            private ObservableDictionary<string, CollectItem> collectItems;
            /// <summary>
            /// Each underscore dictionary is passed only to WriteMessageDictionaryDelta, together
            /// with the observable dictionary of the same kind, and Deserialize never touches it.
            /// </summary>
            private Dictionary<string, CharacterItem> _characterItems;
            private Dictionary<string, CharacterItem> _tailItems;
            private Dictionary<string, CharacterItem> _roadItems;
            private Dictionary<string, CollectItem> _collectItems;
       
            /// <summary>
            /// There is no setter, so callers keep the instance created by the constructor, and
            /// Deserialize reads into that same instance.
            /// </summary>
            public ObservableDictionary<string, CharacterItem> CharacterItems
            {
                get{ return this.characterItems; }
            }
        
            public ObservableDictionary<string, CharacterItem> TailItems
            {
                get{ return this.tailItems; }
            }
        
            public ObservableDictionary<string, CharacterItem> RoadItems
            {
                get{ return this.roadItems; }
            }
        
            /// <summary>
            /// This setter and the other reward-item and CollectItems setters assign the field
            /// directly, with no SetProperty call and no PropertyChanged.
            /// </summary>
            public TargetRewardItem GachaboxTargetRewardItem
            {
                get{ return this.gachaboxTargetRewardItem; }
                set{ this.gachaboxTargetRewardItem = value; }
            }
        
            public TargetRewardItem DailyRewardTargetItem
            {
                get{ return this.dailyRewardTargetItem; }
                set{ this.dailyRewardTargetItem = value; }
            }
        
            public ObservableDictionary<string, CollectItem> CollectItems
            {
                get{ return this.collectItems; }
                // Replacing collectItems leaves _collectItems as it was, and the next Serialize
                // pairs the new dictionary with that old one.
                set{ this.collectItems = value; }
            }
        
            public void Serialize(NetBuffer buffer)
            {
                // The mask is cleared before anything is written, and none of the sections below
                // depend on it.
                this.dirtyFlags = 0;
                {
                    buffer.WriteMessageDictionaryDelta(this.characterItems, this._characterItems);
                }
                {
                    buffer.WriteMessageDictionaryDelta(this.tailItems, this._tailItems);
                }
                {
                    buffer.WriteMessageDictionaryDelta(this.roadItems, this._roadItems);
                }
                {
                    buffer.WriteMessageDictionaryDelta(this.collectItems, this._collectItems);
                }
                {
                    // The two reward items come after all four dictionaries, and Deserialize must
                    // keep this order.
                    buffer.WriteMessage(this.gachaboxTargetRewardItem);
                }
                {
                    buffer.WriteMessage(this.dailyRewardTargetItem);
                }
            }
        
            public void Deserialize(NetBuffer buffer)
            {
                {
                    // Each read targets the current field instance, so the section order must
                    // match Serialize exactly or later sections are read from the wrong bytes.
                    buffer.ReadMessageDictionaryDelta(this.characterItems);
                }
                {
                    buffer.ReadMessageDictionaryDelta(this.tailItems);
                }
                {
                    buffer.ReadMessageDictionaryDelta(this.roadItems);
                }
                {
                    buffer.ReadMessageDictionaryDelta(this.collectItems);
                }
                {
                    buffer.ReadMessage(this.gachaboxTargetRewardItem);
                }
                {
                    buffer.ReadMessage(this.dailyRewardTargetItem);
                }
            }
        
            /// <summary>
            /// Nothing in this class raises this event, because no setter here calls
            /// NotifyPropertyChanged.
            /// </summary>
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
