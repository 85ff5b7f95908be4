/*
 * Holds a player's saved progress (level chapters, levels, missions and ad item states) inside a
 * StateMessageEx, and can write it to a Lidgren network buffer. Each dictionary property reads
 * straight from that message. Its setter goes through the inherited SetProperty with a distinct
 * index from 0 to 6, passing the old value, the new value and a lambda that stores the new value
 * back into the message.
 */
using System;
using System.Collections.Generic;
using Gravity.DontDance;
using Lidgren.Network;
using Newtonsoft.Json;

namespace Gravity.DontDance
{
    public class State : MarkableObject
    {
        /// <summary>
        /// Holds all the dictionary-backed state that GetMessageBuffer serializes. TutorialState
        /// and TutorialFlag are auto-properties on State itself, not fields of this message.
        /// </summary>
        StateMessageEx message;
        public int TutorialState { get; set; }
        
        public uint TutorialFlag { get; set; }
        public State()
        {
            message = new StateMessageEx();
        }

        /// <summary>
        /// Creates an outgoing message from the network client and writes the current message
        /// contents into it, so NetworkCore's client must exist before this is called.
        /// </summary>
        public NetBuffer GetMessageBuffer()
        {
            var buffer = NetworkCore.Instance.Client.CreateMessage();
            message.Serialize(buffer);
            return buffer;
        }


        /// <summary>
        /// Get level state
        /// </summary>
        public LevelState GetLevelState(int levelID)
        {
            // Returns null for a level with no saved state. LevelStates itself must not be null,
            // or TryGetValue throws.
            LevelState state = null;
            if (!LevelStates.TryGetValue(levelID, out state))
            {
                return null;
            }

            return state;
        }

        /// <summary>
        /// Returns null when no daily mission with that ID has been recorded.
        /// </summary>
        public MissionMessage GetDailyMission(int missionID)
        {
            MissionMessage mission = null;
            if (!DailyMissions.TryGetValue(missionID, out mission))
            {
                return null;
            }

            return mission;
        }

        public void Reset()
        {
        }
        
        #region Getters 
        
        // level data
        public Dictionary<int, LevelChapterState> LevelChapterStates
        {
            get => message.LevelChapterStates;
            // The final argument is this property's index: 0 here, then 1 through 6 for the
            // properties below, in declaration order.
            set => SetProperty(message.LevelChapterStates, value, x=>message.LevelChapterStates = x, 0);
        }
        
        public Dictionary<int, LevelState> LevelStates
        {
            get => message.LevelStates;
            set => SetProperty(message.LevelStates, value, x=>message.LevelStates = x, 1);
        }

        public Dictionary<int, MissionMessage> AvatarMissions
        {
            get => message.AvatarMissions;
            set => SetProperty(message.AvatarMissions, value, x => message.AvatarMissions = x, 2);
        }

        public Dictionary<string, AdvertisementItemState> AdItemStates
        {
            get => message.AdItemStates;
            set => SetProperty(message.AdItemStates, value, x => message.AdItemStates = x, 3);
        }

        public Dictionary<int, MissionMessage> DailyMissions
        {
            get => message.DailyMissions;
            set => SetProperty(message.DailyMissions, value, x => message.DailyMissions = x, 4);
        }

        public Dictionary<int, LevelMissionMessage> AchievementMissions
        {
            get => message.AchievementMissions;
            set => SetProperty(message.AchievementMissions, value, x => message.AchievementMissions = x, 5);
        }

        // Player Level Missions
        public Dictionary<int, MissionMessage> PlayerLevelMissions
        {
            get => message.PlayerLevelMissions;
            set => SetProperty(message.PlayerLevelMissions, value, x => message.PlayerLevelMissions = x, 6);
        }

        #endregion
    }

    public class Version
    {
        /// <summary>
        /// A compile-time constant shared by every instance, kept apart from the per-instance
        /// saveVersion string.
        /// </summary>
        public const string CurrentVersion = "1.0.0";
        public string saveVersion;
    }
}
