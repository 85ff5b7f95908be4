    /*
     * Sets up the inventory message's starting state.
     */
    using Lidgren.Network;
    using System.Collections.Generic;
    using Gravity.DataBinding;

    namespace Gravity.DontDance
    {
        public partial class InventoryMessage
        {
            /// <summary>
            /// Gives every reward item and dictionary an instance of its own, because Serialize and
            /// Deserialize pass these fields straight to the buffer helpers rather than creating
            /// them.
            /// </summary>
            public InventoryMessage()
            {
                gachaboxTargetRewardItem = new TargetRewardItem();
                dailyRewardTargetItem = new TargetRewardItem();
                characterItems = new ObservableDictionary<string, CharacterItem>();
                tailItems = new ObservableDictionary<string, CharacterItem>();
                roadItems = new ObservableDictionary<string, CharacterItem>();
                collectItems = new ObservableDictionary<string, CollectItem>();
                // The underscore dictionaries start empty and are never assigned again in the
                // shown code.
                _characterItems = new Dictionary<string, CharacterItem>();
                _tailItems = new Dictionary<string, CharacterItem>();
                _roadItems = new Dictionary<string, CharacterItem>();
                _collectItems = new Dictionary<string, CollectItem>();
            }
        }
    }
