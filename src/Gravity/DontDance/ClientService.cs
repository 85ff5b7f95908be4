/*
 * Turns incoming Lidgren network messages from the game server into typed C# events. The private
 * constructor runs once, when Instance is first read. It builds a NetworkMessageHandlers table and
 * maps each ClientServiceMsgType code to one reader method. Each reader pulls fields from the
 * NetIncomingMessage in a fixed order, casts integer codes to result enums, and raises the
 * matching event only if it has subscribers. The three push readers pass the message itself on as
 * a NetBuffer instead. The public Raise methods fire the same events from local code, so listeners
 * cannot tell a decoded server reply from a locally raised one.
 */
using System;
using System.Reflection;
using UnityEngine;
using Lidgren.Network;

namespace Gravity.DontDance
{
    /// <summary>
    /// The only way to get this object is through Instance, because the constructor is private.
    /// Everything that subscribes to these events shares that one object.
    /// </summary>
    public class ClientService
    {
        /// <summary>
        /// The logger is bound to ClientService's type, which is taken by reflection from the
        /// declaring type of the static initializer that runs this line.
        /// </summary>
        private static readonly ILogger logger = new UnityLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        /// <summary>
        /// Backing store for the ServerService property. The constructor does not assign it, so it
        /// stays null until some caller sets the property.
        /// </summary>
        private IServerService serverService;
        /// <summary>
        /// Holds the lazily created singleton. Nested is touched only inside the Instance getter,
        /// so its type initializer, and with it the ClientService constructor, runs on first use.
        /// The runtime runs a type initializer only once, even when several threads touch the type.
        /// </summary>
        private class Nested
        {
            /// <summary>
            /// Set by Nested's type initializer. Nested can call the private constructor because it
            /// is declared inside ClientService.
            /// </summary>
            internal static readonly ClientService instance = new ClientService(); 

            /// <summary>
            /// A static constructor, even an empty one, removes the beforefieldinit flag from
            /// Nested. The instance field is then initialized exactly when Nested is first
            /// accessed, not at an earlier point the runtime chooses.
            /// </summary>
            static Nested()
            {
            }
        }
        /// <summary>
        /// Table from message-type code to reader delegate, filled once by RegisterHandlers. It is
        /// internal, so other code in the same assembly can route incoming messages through it.
        /// </summary>
        internal NetworkMessageHandlers handlers;
        
        /// <summary>
        /// Each event below carries the fields its reader decodes, in the order they are read. An
        /// integer cast to an enum is not range-checked, so a handler may receive a value that
        /// matches no named member.
        /// </summary>
        public event Action<ServerError> NotifyErrorEvent;
        public event Action<AccountResult, string> ReplyCreateAccountEvent;
        public event Action<LoginResult, string> ReplyLoginEvent;
        public event Action<LoginResult> ReplyLogoutEvent;
        public event Action<AccountResult> ReplySetUsernameEvent;
        public event Action<AccountResult> ReplySetUserIconEvent;
        /// <summary>
        /// The three push events hand over the raw message as a NetBuffer, and subscribers decode
        /// the payload themselves from the buffer's current read position.
        /// </summary>
        public event Action<NetBuffer> PushPlayerDataEvent;
        public event Action<NetBuffer> PushInventoryDataEvent;
        public event Action<NetBuffer> PushStateDataEvent;
        public event Action<InventoryResult, string, string> ReplyBuyShopItemEvent;
        public event Action<InventoryResult, ItemType, string> ReplyBuyItemEvent;
        public event Action<SelectionResult, ItemType, string> ReplySelectCharacterEvent;
        public event Action<LevelResult> ReplyStartStoryLevelEvent;
        public event Action<LevelResult> ReplyEndStoryLevelEvent;
        public event Action<LevelResult> ReplyStartEndlessLevelEvent;
        public event Action<LevelResult> ReplyEndEndlessLevelEvent;
        public event Action<ReviveResult> ReplyReviveCharacterEvent;
        /// <summary>
        /// This event has no arguments because its reader takes no fields from the message.
        /// </summary>
        public event Action ReplyGetViewAdCountDownEvent;
        public event Action<ViewAdResult, ViewAdReplyMessage> ReplyViewAdEvent;
        public event Action<GachaboxResult, GachaboxReplyMessage> ReplyOpenGachaboxEvent;
        public event Action<GachaboxResult, FreeGachaboxCountdownMessage> ReplyGetFreeGachaboxCountdownEvent;
        public event Action<GachaboxResult, int, GachaboxReplyMessage> ReplyOpenAdsGachaboxEvent;
        public event Action<GachaboxResult, GachaboxReplyMessage> ReplyClaimAdsGachaboxRewardEvent;
        public event Action<MissionResult, int> ReplySetTutorialStateEvent;
        public event Action<int> ReplyGetTutorialStateEvent;
        public event Action<MissionResult, uint> ReplySetTutorialFlagEvent;
        public event Action<uint> ReplyGetTutorialFlagEvent;
        public event Action<DailyRewardResult, RewardReplyMessage> ReplyClaimDailyRewardEvent;
        public event Action<MissionResult> ReplyClaimDailyMissionEvent;
        public event Action<int, MissionResult> ReplyClaimPlayerLevelRewardEvent;
        public event Action<LevelResult> ReplyStartLevelEvent;
        public event Action<LevelResult> ReplyEndLevelEvent;
        public event Action<InventoryResult, int> ReplyUnlockPopEvent;
        

        /// <summary>
        /// Called only from the constructor, so each code is registered once per process. A message
        /// code with no entry here has no reader in this class. The casts need every
        /// ClientServiceMsgType value used here to fit in an unsigned 16-bit code.
        /// </summary>
        private void RegisterHandlers()
        {
            RegisterHandler((ushort)ClientServiceMsgType.NotifyError, NotifyError);
            
            RegisterHandler((ushort)ClientServiceMsgType.ReplyCreateAccount, ReplyCreateAccount);
            RegisterHandler((ushort)ClientServiceMsgType.ReplyLogin, ReplyLogin);
            RegisterHandler((ushort)ClientServiceMsgType.ReplyLogout, ReplyLogout);
            RegisterHandler((ushort)ClientServiceMsgType.ReplySetUsername, ReplySetUsername);
            RegisterHandler((ushort)ClientServiceMsgType.ReplySetUserIcon, ReplySetUserIcon);
            RegisterHandler((ushort)ClientServiceMsgType.PushPlayerData, PushPlayerData);
            RegisterHandler((ushort)ClientServiceMsgType.PushInventoryData, PushInventoryData);
            RegisterHandler((ushort)ClientServiceMsgType.PushStateData, PushStateData);
            RegisterHandler((ushort)ClientServiceMsgType.ReplyBuyShopItem, ReplyBuyShopItem);
            RegisterHandler((ushort)ClientServiceMsgType.ReplyBuyItem, ReplyBuyItem);
            RegisterHandler((ushort)ClientServiceMsgType.ReplySelectCharacter, ReplySelectCharacter);
            
            RegisterHandler((ushort)ClientServiceMsgType.ReplyStartStoryLevel, ReplyStartStoryLevel);
            RegisterHandler((ushort)ClientServiceMsgType.ReplyEndStoryLevel, ReplyEndStoryLevel);
            RegisterHandler((ushort)ClientServiceMsgType.ReplyStartEndlessLevel, ReplyStartEndlessLevel);
            RegisterHandler((ushort)ClientServiceMsgType.ReplyEndEndlessLevel, ReplyEndEndlessLevel);
            RegisterHandler((ushort)ClientServiceMsgType.ReplyReviveCharacter, ReplyReviveCharacter);
            RegisterHandler((ushort)ClientServiceMsgType.ReplyGetViewAdCountDown, ReplyGetViewAdCountDown);
            RegisterHandler((ushort)ClientServiceMsgType.ReplyViewAd, ReplyViewAd);
            RegisterHandler((ushort)ClientServiceMsgType.ReplyOpenGachabox, ReplyOpenGachabox);
            RegisterHandler((ushort)ClientServiceMsgType.ReplyGetFreeGachaboxCountdown, ReplyGetFreeGachaboxCountdown);
            RegisterHandler((ushort)ClientServiceMsgType.ReplyOpenAdsGachabox, ReplyOpenAdsGachabox);
            RegisterHandler((ushort)ClientServiceMsgType.ReplyClaimAdsGachaboxReward, ReplyClaimAdsGachaboxReward);
            RegisterHandler((ushort)ClientServiceMsgType.ReplySetTutorialState, ReplySetTutorialState);
            RegisterHandler((ushort)ClientServiceMsgType.ReplyGetTutorialState, ReplyGetTutorialState);
            RegisterHandler((ushort)ClientServiceMsgType.ReplySetTutorialFlag, ReplySetTutorialFlag);
            RegisterHandler((ushort)ClientServiceMsgType.ReplyGetTutorialFlag, ReplyGetTutorialFlag);
            RegisterHandler((ushort)ClientServiceMsgType.ReplyClaimDailyReward, ReplyClaimDailyReward);
            RegisterHandler((ushort)ClientServiceMsgType.ReplyClaimDailyMission, ReplyClaimDailyMission);
            RegisterHandler((ushort)ClientServiceMsgType.ReplyClaimPlayerLevelReward, ReplyClaimPlayerLevelReward);
            RegisterHandler((ushort)ClientServiceMsgType.ReplyStartLevel, ReplyStartLevel);
            RegisterHandler((ushort)ClientServiceMsgType.ReplyEndLevel, ReplyEndLevel);
            RegisterHandler((ushort)ClientServiceMsgType.ReplyUnlockPop, ReplyUnlockPop);
        }

        /// <summary>
        /// The payload is one Int32 error code, cast to ServerError. Nothing else is read.
        /// </summary>
        void NotifyError(NetIncomingMessage im)
        {
            var error = (ServerError) im.ReadInt32();
            if (NotifyErrorEvent != null)
                NotifyErrorEvent.Invoke(error);
        }
        
        /// <summary>
        /// The fields are read as an Int32 result, then the uid string. NetBuffer reads are
        /// positional, so this order must match how the server writes them; swapping the two reads
        /// would misread the bytes.
        /// </summary>
        void ReplyCreateAccount(NetIncomingMessage im)
        {
            var result = (AccountResult)im.ReadInt32();
            var uid = im.ReadString();
            if (ReplyCreateAccountEvent != null)
                ReplyCreateAccountEvent.Invoke(result, uid);
        }
        
        /// <summary>
        /// Same layout as ReplyCreateAccount: an Int32 LoginResult, then the session id string.
        /// </summary>
        void ReplyLogin(NetIncomingMessage im)
        {
            var result = (LoginResult)im.ReadInt32();
            var sessionId = im.ReadString();
            if (ReplyLoginEvent != null)
                ReplyLoginEvent.Invoke(result, sessionId);
        }
        
        /// <summary>
        /// Only the result code is read. The logout reply reuses the LoginResult enum from the
        /// login reply.
        /// </summary>
        void ReplyLogout(NetIncomingMessage im)
        {
            var result = (LoginResult)im.ReadInt32();
            if (ReplyLogoutEvent != null)
                ReplyLogoutEvent.Invoke(result);
        }

        /// <summary>
        /// ReplySetUsername and ReplySetUserIcon below each read a single AccountResult code and
        /// nothing more.
        /// </summary>
        void ReplySetUsername(NetIncomingMessage im)
        {
            var result = (AccountResult)im.ReadInt32();
            if (ReplySetUsernameEvent != null)
                ReplySetUsernameEvent.Invoke(result);
        }

        void ReplySetUserIcon(NetIncomingMessage im)
        {
            var result = (AccountResult)im.ReadInt32();
            if (ReplySetUserIconEvent != null)
                ReplySetUserIconEvent.Invoke(result);
        }

        /// <summary>
        /// Nothing is read here; the whole NetIncomingMessage, which is a NetBuffer, goes to
        /// subscribers unread. Every subscriber gets the same buffer object, so reads made by the
        /// first one move the read position the next one starts from.
        /// </summary>
        void PushPlayerData(NetIncomingMessage im)
        {
            if (PushPlayerDataEvent != null)
                PushPlayerDataEvent.Invoke(im);
        }
        
        /// <summary>
        /// Same pass-through as PushPlayerData, for the inventory payload.
        /// </summary>
        void PushInventoryData(NetIncomingMessage im)
        {
            if (PushInventoryDataEvent != null)
                PushInventoryDataEvent.Invoke(im);
        }

        void PushStateData(NetIncomingMessage im)
        {
            if (PushStateDataEvent != null)
                PushStateDataEvent.Invoke(im);
        }

        /// <summary>
        /// Reads the result, then the item id, then an error string, in that order. The error text
        /// is passed on as received, whatever the result value.
        /// </summary>
        void ReplyBuyShopItem(NetIncomingMessage im)
        {
            var result = (InventoryResult) im.ReadInt32();
            var id = im.ReadString();
            var error = im.ReadString();
            
            if (ReplyBuyShopItemEvent != null)
                ReplyBuyShopItemEvent.Invoke(result, id, error);
        }
        
        /// <summary>
        /// The payload is a result code, an item type code and an item id string.
        /// ReplySelectCharacter uses the same three-field layout with a SelectionResult in place of
        /// the InventoryResult.
        /// </summary>
        void ReplyBuyItem(NetIncomingMessage im)
        {
            var result = (InventoryResult) im.ReadInt32();
            var type= (ItemType) im.ReadInt32();
            var itemID = im.ReadString();
            
            if (ReplyBuyItemEvent != null)
                ReplyBuyItemEvent.Invoke(result, type, itemID);
        }
        
        void ReplySelectCharacter(NetIncomingMessage im)
        {
            var result = (SelectionResult) im.ReadInt32();
            var type= (ItemType) im.ReadInt32();
            var itemID = im.ReadString();
            
            if (ReplySelectCharacterEvent != null)
                ReplySelectCharacterEvent.Invoke(result, type, itemID);
        }
        
        /// <summary>
        /// The four story and endless level replies each read one LevelResult code. They differ
        /// only in which event they raise.
        /// </summary>
        void ReplyStartStoryLevel(NetIncomingMessage im)
        {
            var result = (LevelResult)im.ReadInt32();

            if (ReplyStartStoryLevelEvent != null)
                ReplyStartStoryLevelEvent.Invoke(result);
        }
        
        void ReplyEndStoryLevel(NetIncomingMessage im)
        {
            var result = (LevelResult)im.ReadInt32();

            if (ReplyEndStoryLevelEvent != null)
                ReplyEndStoryLevelEvent.Invoke(result);
        }
        
        void ReplyStartEndlessLevel(NetIncomingMessage im)
        {
            var result = (LevelResult)im.ReadInt32();

            if (ReplyStartEndlessLevelEvent != null)
                ReplyStartEndlessLevelEvent.Invoke(result);
        }
        
        void ReplyEndEndlessLevel(NetIncomingMessage im)
        {
            var result = (LevelResult)im.ReadInt32();

            if (ReplyEndEndlessLevelEvent != null)
                ReplyEndEndlessLevelEvent.Invoke(result);
        }
        
        void ReplyReviveCharacter(NetIncomingMessage im)
        {
            var result = (ReviveResult)im.ReadInt32();

            if (ReplyReviveCharacterEvent != null)
                ReplyReviveCharacterEvent.Invoke(result);
        }

        /// <summary>
        /// Reads nothing from the message, so any payload sent with this reply is ignored. The
        /// event only signals that the reply arrived.
        /// </summary>
        void ReplyGetViewAdCountDown(NetIncomingMessage im)
        {
            if (ReplyGetViewAdCountDownEvent != null)
                ReplyGetViewAdCountDownEvent.Invoke();
        }
        
        void ReplyViewAd(NetIncomingMessage im)
        {
            var result = (ViewAdResult)im.ReadInt32();
            // ReadObject builds a ViewAdReplyMessage from the bytes after the result code. The
            // explicit cast throws InvalidCastException if a different non-null type comes back.
            var replyMsg = (ViewAdReplyMessage)im.ReadObject(typeof(ViewAdReplyMessage));

            if (ReplyViewAdEvent != null)
                ReplyViewAdEvent.Invoke(result, replyMsg);
        }
        
        /// <summary>
        /// A result code, then a GachaboxReplyMessage object. ReplyClaimAdsGachaboxReward reads the
        /// identical layout.
        /// </summary>
        void ReplyOpenGachabox(NetIncomingMessage im)
        {
            var result = (GachaboxResult)im.ReadInt32();
            var reply = (GachaboxReplyMessage)im.ReadObject(typeof(GachaboxReplyMessage));

            if (ReplyOpenGachaboxEvent != null)
                ReplyOpenGachaboxEvent.Invoke(result, reply);
        }
        
        void ReplyGetFreeGachaboxCountdown(NetIncomingMessage im)
        {
            var result = (GachaboxResult)im.ReadInt32();
            var reply = (FreeGachaboxCountdownMessage)im.ReadObject(typeof(FreeGachaboxCountdownMessage));

            if (ReplyGetFreeGachaboxCountdownEvent != null)
                ReplyGetFreeGachaboxCountdownEvent.Invoke(result, reply);
        }
        
        /// <summary>
        /// Unlike the other gachabox replies, an Int32 index sits between the result code and the
        /// reply object. All three reads must keep this order, or the object read starts at the
        /// wrong byte.
        /// </summary>
        void ReplyOpenAdsGachabox(NetIncomingMessage im)
        {
            var result = (GachaboxResult)im.ReadInt32();
            var index = im.ReadInt32();
            var reply = (GachaboxReplyMessage)im.ReadObject(typeof(GachaboxReplyMessage));

            if (ReplyOpenAdsGachaboxEvent != null)
                ReplyOpenAdsGachaboxEvent.Invoke(result, index, reply);
        }
        
        void ReplyClaimAdsGachaboxReward(NetIncomingMessage im)
        {
            var result = (GachaboxResult)im.ReadInt32();
            var reply = (GachaboxReplyMessage)im.ReadObject(typeof(GachaboxReplyMessage));

            if (ReplyClaimAdsGachaboxRewardEvent != null)
                ReplyClaimAdsGachaboxRewardEvent.Invoke(result, reply);
        }
        
        /// <summary>
        /// The tutorial state arrives as a plain Int32 after the result code and is passed on
        /// without a cast.
        /// </summary>
        void ReplySetTutorialState(NetIncomingMessage im)
        {
            var result = (MissionResult)im.ReadInt32();
            var state = im.ReadInt32();

            if (ReplySetTutorialStateEvent != null)
                ReplySetTutorialStateEvent.Invoke(result, state);
        }
        
        /// <summary>
        /// This reply has no result code; the message holds only the state value.
        /// </summary>
        void ReplyGetTutorialState(NetIncomingMessage im)
        {
            var state = im.ReadInt32();

            if (ReplyGetTutorialStateEvent != null)
                ReplyGetTutorialStateEvent.Invoke(state);
        }
        
        /// <summary>
        /// The flag is read as an unsigned 32-bit value, so all 32 bits pass through as sent. For
        /// example, a flag with only the top bit set arrives as 2147483648, not as a negative
        /// number.
        /// </summary>
        void ReplySetTutorialFlag(NetIncomingMessage im)
        {
            var result = (MissionResult)im.ReadInt32();
            uint flag = im.ReadUInt32();

            if (ReplySetTutorialFlagEvent != null)
                ReplySetTutorialFlagEvent.Invoke(result, flag);
        }
        
        void ReplyGetTutorialFlag(NetIncomingMessage im)
        {
            uint flag = im.ReadUInt32();

            if (ReplyGetTutorialFlagEvent != null)
                ReplyGetTutorialFlagEvent.Invoke(flag);
        }
        
        /// <summary>
        /// A DailyRewardResult code, followed by a RewardReplyMessage object read from the rest of
        /// the message.
        /// </summary>
        void ReplyClaimDailyReward(NetIncomingMessage im)
        {
            var result = (DailyRewardResult)im.ReadInt32();
            var reply = (RewardReplyMessage)im.ReadObject(typeof(RewardReplyMessage));

            if (ReplyClaimDailyRewardEvent != null)
                ReplyClaimDailyRewardEvent.Invoke(result, reply);
        }
        
        void ReplyClaimDailyMission(NetIncomingMessage im)
        {
            var result = (MissionResult)im.ReadInt32();

            if (ReplyClaimDailyMissionEvent != null)
                ReplyClaimDailyMissionEvent.Invoke(result);
        }
        
        /// <summary>
        /// Reads the new player level before the result code, the reverse of every other reply
        /// here. The event keeps that order, with the level first.
        /// </summary>
        void ReplyClaimPlayerLevelReward(NetIncomingMessage im)
        {
            var newPlayerLevel = im.ReadInt32();
            var result = (MissionResult)im.ReadInt32();
            
            if (ReplyClaimPlayerLevelRewardEvent != null)
                ReplyClaimPlayerLevelRewardEvent.Invoke(newPlayerLevel,result);
        }
        /// <summary>
        /// ReplyStartLevel and ReplyEndLevel each read one LevelResult code, like the story and
        /// endless level replies.
        /// </summary>
        void ReplyStartLevel(NetIncomingMessage im)
        {
            var result = (LevelResult)im.ReadInt32();
            
            if (ReplyStartLevelEvent != null)
                ReplyStartLevelEvent.Invoke(result);
        }
        
        void ReplyEndLevel(NetIncomingMessage im)
        {
            var result = (LevelResult)im.ReadInt32();
            
            if (ReplyEndLevelEvent != null)
                ReplyEndLevelEvent.Invoke(result);
        }

        /// <summary>
        /// A result code followed by an Int32 id. Here the id is numeric, unlike ReplyBuyItem,
        /// whose id is a string.
        /// </summary>
        void ReplyUnlockPop(NetIncomingMessage im)
        {
            var result= (InventoryResult)im.ReadInt32();
            var id = im.ReadInt32();
            if (ReplyUnlockPopEvent != null)
                ReplyUnlockPopEvent.Invoke(result,id);
        }
        

        /// <summary>
        /// The Raise methods below fire the same events as the network readers, so local code can
        /// deliver a result without a message. Each one checks for subscribers first, so raising an
        /// event with none attached does nothing.
        /// </summary>
        public void RaiseNotifyErrorEvent(ServerError error)
        {
            if (NotifyErrorEvent != null)
                NotifyErrorEvent(error);
        }

        public void RaiseReplyCreateAccountEvent(AccountResult result, string uid)
        {
            if (ReplyCreateAccountEvent != null)
                ReplyCreateAccountEvent(result, uid);
        }

        public void RaiseReplyLoginEvent(LoginResult result, string sessionId)
        {
            if (ReplyLoginEvent != null)
                ReplyLoginEvent(result, sessionId);
        }

        public void RaiseReplyLogoutEvent(LoginResult result) 
        {
            if (ReplyLogoutEvent != null)
                ReplyLogoutEvent(result);
        }

        public void RaiseReplySetUsernameEvent(AccountResult result)
        {
            if (ReplySetUsernameEvent != null)
                ReplySetUsernameEvent(result);
        }

        public void RaiseReplySetUserIconEvent(AccountResult result)
        {
            if (ReplySetUserIconEvent != null)
                ReplySetUserIconEvent(result);
        }

        /// <summary>
        /// Callers pass their own NetBuffer, and subscribers read it from its current position,
        /// just as they would a pushed network message.
        /// </summary>
        public void RaisePushPlayerDataEvent(NetBuffer buffer)
        {
            if (PushPlayerDataEvent != null)
                PushPlayerDataEvent(buffer);
        }

        public void RaisePushInventoryDataEvent(NetBuffer buffer)
        {
            if (PushInventoryDataEvent != null)
                PushInventoryDataEvent(buffer);
        }

        public void RaisePushStateDataEvent(NetBuffer buffer)
        {
            if (PushStateDataEvent != null)
                PushStateDataEvent(buffer);
        }
        
        public void RaiseReplyBuyShopItemEvent(InventoryResult result, string id, string error)
        {
            if (ReplyBuyShopItemEvent != null)
                ReplyBuyShopItemEvent(result, id, error);
        }

        public void RaiseReplyBuyItemEvent(InventoryResult result, ItemType itemType, string itemID)
        {
            if (ReplyBuyItemEvent != null)
                ReplyBuyItemEvent(result, itemType, itemID);
        }
        public void RaiseReplySelectCharacterEvent(SelectionResult result, ItemType itemType, string itemID)
        {
            if (ReplySelectCharacterEvent != null)
                ReplySelectCharacterEvent(result, itemType, itemID);
        }
        
        public void RaiseReplyStartStoryLevelEvent(LevelResult result)
        {
            if (ReplyStartStoryLevelEvent != null)
                ReplyStartStoryLevelEvent(result);
        }

        public void RaiseReplyEndStoryLevelEvent(LevelResult result) 
        {
            if (ReplyEndStoryLevelEvent != null)
                ReplyEndStoryLevelEvent(result);
        }
        
        public void RaiseReplyStartEndlessLevelEvent(LevelResult result)
        {
            if (ReplyStartEndlessLevelEvent != null)
                ReplyStartEndlessLevelEvent(result);
        }

        public void RaiseReplyEndEndlessLevelEvent(LevelResult result) 
        {
            if (ReplyEndEndlessLevelEvent != null)
                ReplyEndEndlessLevelEvent(result);
        }
        public void RaiseReplyReviveCharacterEvent(ReviveResult result)
        {
            if (ReplyReviveCharacterEvent != null)
                ReplyReviveCharacterEvent(result);
        }
        
        /// <summary>
        /// Matches the argument-less reader above; listeners get only the signal.
        /// </summary>
        public void RaiseReplyGetViewAdCountDownEvent()
        {
            if (ReplyGetViewAdCountDownEvent != null)
                ReplyGetViewAdCountDownEvent();
        }
        
        public void RaiseReplyViewAdEvent(ViewAdResult result, ViewAdReplyMessage replyMsg)
        {
            if (ReplyViewAdEvent != null)
                ReplyViewAdEvent(result, replyMsg);
        }
        
        public void RaiseReplyOpenGachaboxEvent(GachaboxResult result, GachaboxReplyMessage reply)
        {
            if (ReplyOpenGachaboxEvent != null)
                ReplyOpenGachaboxEvent(result, reply);
        }
        
        public void RaiseReplyGetFreeGachaboxCountdownEvent(GachaboxResult result, FreeGachaboxCountdownMessage reply)
        {
            if (ReplyGetFreeGachaboxCountdownEvent != null)
                ReplyGetFreeGachaboxCountdownEvent(result, reply);
        }
        
        public void RaiseReplyOpenAdsGachaboxEvent(GachaboxResult result, int index, GachaboxReplyMessage reply)
        {
            if (ReplyOpenAdsGachaboxEvent != null)
                ReplyOpenAdsGachaboxEvent(result, index, reply);
        }
        
        public void RaiseReplyClaimAdsGachaboxRewardEvent(GachaboxResult result, GachaboxReplyMessage reply)
        {
            if (ReplyClaimAdsGachaboxRewardEvent != null)
                ReplyClaimAdsGachaboxRewardEvent(result, reply);
        }
        
        public void RaiseReplySetTutorialStateEvent(MissionResult result, int state)
        {
            if (ReplySetTutorialStateEvent != null)
                ReplySetTutorialStateEvent(result, state);
        }
        
        public void RaiseReplyGetTutorialStateEvent(int state)
        {
            if (ReplyGetTutorialStateEvent != null)
                ReplyGetTutorialStateEvent(state);
        }
        
        public void RaiseReplySetTutorialFlagEvent(MissionResult result, uint flag)
        {
            if (ReplySetTutorialFlagEvent != null)
                ReplySetTutorialFlagEvent(result, flag);
        }
        
        public void RaiseReplyGetTutorialFlagEvent(uint flag)
        {
            if (ReplyGetTutorialFlagEvent != null)
                ReplyGetTutorialFlagEvent(flag);
        }
        
        public void RaiseReplyClaimDailyRewardEvent(DailyRewardResult result, RewardReplyMessage reply)
        {
            if (ReplyClaimDailyRewardEvent != null)
                ReplyClaimDailyRewardEvent(result, reply);
        }
        
        public void RaiseReplyClaimDailyMissionEvent(MissionResult result)
        {
            if (ReplyClaimDailyMissionEvent != null)
                ReplyClaimDailyMissionEvent(result);
        }
        
        /// <summary>
        /// Keeps the level-first argument order of ReplyClaimPlayerLevelReward, so subscribers see
        /// the same shape whichever path raised the event.
        /// </summary>
        public void RaiseReplyClaimPlayerLevelRewardEvent(int newPlayerLevel, MissionResult result)
        {
            if (ReplyClaimPlayerLevelRewardEvent != null)
                ReplyClaimPlayerLevelRewardEvent(newPlayerLevel,result);
        }
        public void RaiseReplyStartLevelEvent(LevelResult result)
        {
            if (ReplyStartLevelEvent != null)
                ReplyStartLevelEvent(result);
        }
        
        public void RaiseReplyEndLevelEvent(LevelResult result)
        {
            if (ReplyEndLevelEvent != null)
                ReplyEndLevelEvent(result);
        }
        /// <summary>
        /// Forwards the result, then the id, in the order ReplyUnlockPop decodes them.
        /// </summary>
        public void RaiseReplyUnlockPopEvent(InventoryResult resule,int id)
        {
            if (ReplyUnlockPopEvent != null)
                ReplyUnlockPopEvent(resule,id);
        }

        /// <summary>
        /// Plain get and set over serverService with no checks. Assigning null is accepted and
        /// clears the reference.
        /// </summary>
        public IServerService ServerService
        {
            get
            {
                return serverService;
            }

            set
            {
                serverService = value;
            }
        }

        /// <summary>
        /// The first read initializes Nested, which runs the private constructor and registers
        /// every handler. Later reads return that same object.
        /// </summary>
        public static ClientService Instance
        {
            get { return Nested.instance; }
        }
        /// <summary>
        /// The handler table must exist before RegisterHandlers runs, because each registration is
        /// stored in handlers.
        /// </summary>
        private ClientService()
        {
            handlers = new NetworkMessageHandlers();
            RegisterHandlers();
        }
        

        /// <summary>
        /// Thin wrapper that lets RegisterHandlers pass method groups. Each method group converts
        /// to a NetworkMessageDelegate, so every reader must keep a signature that fits that
        /// delegate.
        /// </summary>
        void RegisterHandler(ushort msgType, NetworkMessageDelegate handler)
        {
            handlers.RegisterHandler(msgType, handler);
        }
    }
}
