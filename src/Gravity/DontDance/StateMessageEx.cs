/*
 * Network message for game progress: chapter and level states, avatar, daily, achievement and
 * player-level missions keyed by int, and advertisement item states keyed by string. Each of the
 * seven dictionaries has an underscore partner that Serialize passes with it to
 * WriteMessageDictionaryDelta, while Deserialize reads into the live dictionaries only. Because
 * the buffer is read back purely by position, the seven reads must follow the seven writes in
 * exactly the same order.
 */
using System;
using System.Collections.Generic;
using Lidgren.Network;
using Gravity.DataBinding;


namespace Gravity.DontDance
{
    [MessageCodeGeneration(true, true)]
    public class StateMessageEx : MarkableObject, IMessage, INotifyPropertyChanged
    {
        private Dictionary<int, LevelChapterState>  levelChapterStates;
        private Dictionary<int, LevelState>         levelStates;
        private Dictionary<int, MissionMessage>     avatarMissions;
        private Dictionary<string, AdvertisementItemState> adItemStates;
        private Dictionary<int, MissionMessage>     dailyMissions;
        private Dictionary<int, LevelMissionMessage> achievementMissions;
        private Dictionary<int, MissionMessage>      playerLevelMissions;

        /// <summary>
        /// Used only as the second argument of WriteMessageDictionaryDelta; they are never exposed
        /// or reassigned here.
        /// </summary>
        private Dictionary<int, LevelChapterState> _levelChapterStates;  // keep track of original values
        private Dictionary<int, LevelState>        _levelStates;  // keep track of original values
        private Dictionary<int, MissionMessage>    _avatarMissions;  // keep track of original values
        private Dictionary<string, AdvertisementItemState> _adItemStates;  // keep track of original values
        private Dictionary<int, MissionMessage>    _dailyMissions;  // keep track of original values
        private Dictionary<int, LevelMissionMessage> _achievementMissions;  // keep track of original values
        private Dictionary<int, MissionMessage>    _playerLevelMissions;  // keep track of original values

        public Dictionary<int, LevelChapterState> LevelChapterStates
        {
            get { return this.levelChapterStates; }
            set { this.levelChapterStates = value; }
        }

        public Dictionary<int, LevelState> LevelStates
        {
            get { return this.levelStates; }
            set { this.levelStates = value; }
        }

        public Dictionary<int, MissionMessage> AvatarMissions
        {
            get { return this.avatarMissions; }
            set { this.avatarMissions = value; }
        }

        public Dictionary<string, AdvertisementItemState> AdItemStates
        {
            get { return this.adItemStates; }
            set { this.adItemStates = value; }
        }

        public Dictionary<int, MissionMessage> DailyMissions
        {
            get { return this.dailyMissions; }
            set { this.dailyMissions = value; }
        }

        public Dictionary<int, LevelMissionMessage> AchievementMissions
        {
            get { return this.achievementMissions; }
            set { this.achievementMissions = value; }
        }

        public Dictionary<int, MissionMessage> PlayerLevelMissions
        {
            get { return this.playerLevelMissions; }
            set { this.playerLevelMissions = value; }
        }

        /// <summary>
        /// Every dictionary and partner starts non-null and empty, so the first Serialize or
        /// Deserialize has instances to write from and read into.
        /// </summary>
        public StateMessageEx()
        {
            this.levelChapterStates     = new Dictionary<int, LevelChapterState>();
            this.levelStates            = new Dictionary<int, LevelState>();
            this.avatarMissions         = new Dictionary<int, MissionMessage>();
            this.adItemStates           = new Dictionary<string, AdvertisementItemState>();
            this.dailyMissions          = new Dictionary<int, MissionMessage>();
            this.achievementMissions    = new Dictionary<int, LevelMissionMessage>();
            this.playerLevelMissions    = new Dictionary<int, MissionMessage>();

            this._levelChapterStates    = new Dictionary<int, LevelChapterState>();
            this._levelStates           = new Dictionary<int, LevelState>();
            this._avatarMissions        = new Dictionary<int, MissionMessage>();
            this._adItemStates          = new Dictionary<string, AdvertisementItemState>();
            this._dailyMissions         = new Dictionary<int, MissionMessage>();
            this._achievementMissions   = new Dictionary<int, LevelMissionMessage>();
            this._playerLevelMissions   = new Dictionary<int, MissionMessage>();
        }

        public void Serialize(NetBuffer buffer)
        {
            // dirtyFlags is inherited from MarkableObject and is cleared at the start of every
            // write.
            dirtyFlags = 0;

            // A new dictionary must be added at the same position here and in Deserialize, and be
            // created with its partner in the constructor.
            buffer.WriteMessageDictionaryDelta(this.levelChapterStates, this._levelChapterStates);
            buffer.WriteMessageDictionaryDelta(this.levelStates, this._levelStates);
            buffer.WriteMessageDictionaryDelta(this.avatarMissions, this._avatarMissions);
            buffer.WriteMessageDictionaryDelta(this.adItemStates, this._adItemStates);
            buffer.WriteMessageDictionaryDelta(this.dailyMissions, this._dailyMissions);
            buffer.WriteMessageDictionaryDelta(this.achievementMissions, this._achievementMissions);
            buffer.WriteMessageDictionaryDelta(this.playerLevelMissions, this._playerLevelMissions);
        }

        public void Deserialize(NetBuffer buffer)
        {
            // Reads into the current instances, so a dictionary assigned through a setter is the
            // one that receives the data; the partners are not touched.
            buffer.ReadMessageDictionaryDelta(this.levelChapterStates);
            buffer.ReadMessageDictionaryDelta(this.levelStates);
            buffer.ReadMessageDictionaryDelta(this.avatarMissions);
            buffer.ReadMessageDictionaryDelta(this.adItemStates);
            buffer.ReadMessageDictionaryDelta(this.dailyMissions);
            buffer.ReadMessageDictionaryDelta(this.achievementMissions);
            buffer.ReadMessageDictionaryDelta(this.playerLevelMissions);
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
