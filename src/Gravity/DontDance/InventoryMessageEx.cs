/*
 * Network message for the inventory: character, tail, road and collect item dictionaries plus two
 * reward-target items, written to and read from a Lidgren NetBuffer. Each dictionary has an
 * underscore partner, and Serialize passes both to WriteMessageDictionaryDelta, while Deserialize
 * reads into the live dictionaries only. Serialize and Deserialize must keep the same field order,
 * because the buffer is read back purely by position.
 */
using System;
using System.Collections.Generic;
using Lidgren.Network;
using Gravity.DataBinding;

namespace Gravity.DontDance
{
    [MessageCodeGeneration(true, true)]
    public class InventoryMessageEx : MarkableObject, IMessage, INotifyPropertyChanged
    {
        private TargetRewardItem gachaboxTargetRewardItem;
        private TargetRewardItem dailyRewardTargetItem;
        private Dictionary<string, CharacterItem> characterItems;
        private Dictionary<string, CharacterItem> tailItems;
        private Dictionary<string, CharacterItem> roadItems;
        private Dictionary<string, CollectItem> collectItems;

        /// <summary>
        /// Used only as the second argument of WriteMessageDictionaryDelta; they are never exposed
        /// or reassigned here.
        /// </summary>
        private Dictionary<string, CharacterItem> _characterItems; // keep track of original values
        private Dictionary<string, CharacterItem> _tailItems; // keep track of original values
        private Dictionary<string, CharacterItem> _roadItems; // keep track of original values
        private Dictionary<string, CollectItem>   _collectItems;   // keep track of original values

        public Dictionary<string, CharacterItem> CharacterItems
        {
            get { return this.characterItems; }
            set { this.characterItems = value; }
        }

        public Dictionary<string, CharacterItem> TailItems
        {
            get { return this.tailItems; }
            set { this.tailItems = value; }
        }

        public Dictionary<string, CharacterItem> RoadItems
        {
            get { return this.roadItems; }
            set { this.roadItems = value; }
        }

        public TargetRewardItem GachaboxTargetRewardItem
        {
            get { return this.gachaboxTargetRewardItem; }
            set { this.gachaboxTargetRewardItem = value; }
        }
        public TargetRewardItem DailyRewardTargetItem
        {
            get { return this.dailyRewardTargetItem; }
            set { this.dailyRewardTargetItem = value; }
        }

        public Dictionary<string, CollectItem> CollectItems
        {
            get { return this.collectItems; }
            set { this.collectItems = value; }
        }

        /// <summary>
        /// Every collection and item starts non-null and empty, so the first Serialize or
        /// Deserialize has instances to write from and read into.
        /// </summary>
        public InventoryMessageEx()
        {
            this.gachaboxTargetRewardItem = new TargetRewardItem();
            this.dailyRewardTargetItem = new TargetRewardItem();
            this.characterItems = new Dictionary<string, CharacterItem>();
            this.tailItems = new Dictionary<string, CharacterItem>();
            this.roadItems = new Dictionary<string, CharacterItem>();
            this.collectItems = new Dictionary<string, CollectItem>();

            this._characterItems = new Dictionary<string, CharacterItem>();
            this._tailItems = new Dictionary<string, CharacterItem>();
            this._roadItems = new Dictionary<string, CharacterItem>();
            this._collectItems = new Dictionary<string, CollectItem>();
        }

        public void Serialize(NetBuffer buffer)
        {
            // dirtyFlags is inherited from MarkableObject and is cleared at the start of every
            // write.
            dirtyFlags = 0;

            buffer.WriteMessageDictionaryDelta(this.characterItems, this._characterItems);
            buffer.WriteMessageDictionaryDelta(this.tailItems, this._tailItems);
            buffer.WriteMessageDictionaryDelta(this.roadItems, this._roadItems);
            buffer.WriteMessageDictionaryDelta(this.collectItems, this._collectItems);

            buffer.WriteMessage(this.gachaboxTargetRewardItem);
            buffer.WriteMessage(this.dailyRewardTargetItem);
        }

        public void Deserialize(NetBuffer buffer)
        {
            // Reads into the current instances, so a dictionary assigned through a setter is the
            // one that receives the data.
            buffer.ReadMessageDictionaryDelta(this.characterItems);
            buffer.ReadMessageDictionaryDelta(this.tailItems);
            buffer.ReadMessageDictionaryDelta(this.roadItems);
            buffer.ReadMessageDictionaryDelta(this.collectItems);

            // ReadMessage fills the existing reward items in place, matching the two WriteMessage
            // calls.
            buffer.ReadMessage(this.gachaboxTargetRewardItem);
            buffer.ReadMessage(this.dailyRewardTargetItem);
        }


        public event Action<object, string> PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the property name when a handler is attached; with none
        /// attached it does nothing.
        /// </summary>
        protected void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, propertyName);
            }
        }
    }
}
