/*
 * Turns each IServerService call into a network message sent through a Lidgren NetClient. Every
 * request method follows the same steps: create an outgoing message from the client, write a
 * ushort message-type code, write the arguments in a fixed order, then pass the message to
 * SendMessage. SendMessage runs the MessageCodec over it and sends it reliably and in order. The
 * receiver must read fields in exactly the order and types written here, so changing any Write
 * call changes the wire format. None of the request methods returns anything, and each discards
 * SendMessage's result.
 */
using Gravity.DontDance;
using Lidgren.Network;
using UnityEngine;
namespace Gravity.DontDance
{
    public class ServerServiceProxy : IServerService
    {
        private static readonly ILogger logger = new UnityLogger (System.Reflection.MethodBase.GetCurrentMethod ().DeclaringType);

        /// <summary>
        /// The one connection every request is created from and sent through.
        /// </summary>
        private NetClient client;
        /// <summary>
        /// Runs over each outgoing message just before it is sent; built from the same client in
        /// the constructor.
        /// </summary>
        private MessageCodec messageEncoder;

        /// <summary>
        /// Payload after the type code: username, then password, both written as Lidgren strings.
        /// </summary>
        public void CreateAccount(string username, string password)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.CreateAccount);
            msg.Write(username);
            msg.Write(password);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// Same layout as CreateAccount; only the type code tells the two apart.
        /// </summary>
        public void Login(string username, string password)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.Login);
            msg.Write(username);
            msg.Write(password);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// Carries the type code alone, with no arguments.
        /// </summary>
        public void Logout()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.Logout);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// Type code followed by the new name string.
        /// </summary>
        public void SetUsername(string username)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.SetUsername);
            msg.Write(username);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// Type code followed by the icon string.
        /// </summary>
        public void SetUserIcon(string icon)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.SetUserIcon);
            msg.Write(icon);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// This request and the next two carry only their type code.
        /// </summary>
        public void GetPlayerData()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.GetPlayerData);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void GetInventoryData()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.GetInventoryData);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void GetStateData()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.GetStateData);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// Type code followed by the shop item's string ID.
        /// </summary>
        public void BuyShopItem(string id)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.BuyShopItem);
            msg.Write(id);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// The ItemType enum is cast to int, so it goes out as 32 bits. The order is type, then ID,
        /// then the ads flag, which Lidgren writes as a single bit.
        /// </summary>
        public void BuyItem(ItemType itemType, string itemID, bool isViewAds)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.BuyItem);
            msg.Write((int)itemType);
            msg.Write(itemID);
            msg.Write(isViewAds);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// Same type-then-ID pair as BuyItem, without the ads flag.
        /// </summary>
        public void SelectCharacter(ItemType itemType, string itemID)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.SelectCharacter);
            msg.Write((int)itemType);
            msg.Write(itemID);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// Story levels are addressed by an int ID written after the code.
        /// </summary>
        public void StartStoryLevel(int levelID)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.StartStoryLevel);
            msg.Write(levelID);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// The whole LevelEndMessage goes out as one object, written by WriteObject after the code.
        /// </summary>
        public void EndStoryLevel(LevelEndMessage message)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.EndStoryLevel);
            msg.WriteObject(message);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// Unlike story levels, endless levels are addressed by a string ID.
        /// </summary>
        public void StartEndlessLevel(string levelID)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.StartEndlessLevel);
            msg.Write(levelID);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// Same object payload as EndStoryLevel, under its own type code.
        /// </summary>
        public void EndEndlessLevel(LevelEndMessage message)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.EndEndlessLevel);
            msg.WriteObject(message);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// Only the ads flag follows the code.
        /// </summary>
        public void ReviveCharacter(bool isViewAds)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.ReviveCharacter);
            msg.Write(isViewAds);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// Type code only.
        /// </summary>
        public void GetViewAdCountDown()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.GetViewAdCountDown);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// The AdCategory enum goes out as a 32-bit int.
        /// </summary>
        public void ViewAd(AdCategory category)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.ViewAd);
            msg.Write((int)category);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// The gacha type is cast to int and follows the code.
        /// </summary>
        public void OpenGachabox(GachaboxType gachaboxType)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.OpenGachabox);
            msg.Write((int)gachaboxType);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// Same payload as OpenGachabox; only the type code differs.
        /// </summary>
        public void GetFreeGachaboxCountdown(GachaboxType gachaboxType)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.GetFreeGachaboxCountdown);
            msg.Write((int)gachaboxType);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// This request and the next carry only their type code.
        /// </summary>
        public void OpenAdsGachabox()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.OpenAdsGachabox);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void ClaimAdsGachaboxReward()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.ClaimAdsGachaboxReward);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// Type code followed by the int state count.
        /// </summary>
        public void SetTutorialState(int stateCount)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.SetTutorialState);
            msg.Write(stateCount);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// Type code only.
        /// </summary>
        public void GetTutorialState()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.GetTutorialState);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// The flag is written as an unsigned 32-bit value, so the reader must read a uint, not an
        /// int.
        /// </summary>
        public void SetTutorialFlag(uint flag)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.SetTutorialFlag);
            msg.Write(flag);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// Type code only.
        /// </summary>
        public void GetTutorialFlag()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.GetTutorialFlag);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// Type code only.
        /// </summary>
        public void ClaimDailyReward()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.ClaimDailyReward);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// Type code followed by the int mission ID.
        /// </summary>
        public void ClaimDailyMission(int missionID)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.ClaimDailyMission);
            msg.Write(missionID);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// Type code followed by the int player level.
        /// </summary>
        public void ClaimPlayerLevelReward(int newPlayerLevel)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.ClaimPlayerLevelReward);
            msg.Write(newPlayerLevel);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// StartLevel and EndLevel each send just the int level ID after their own code.
        /// </summary>
        public void StartLevel(int curLevelId)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.StartLevel);
            msg.Write(curLevelId);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void EndLevel(int curLevelId)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.EndLevel);
            msg.Write(curLevelId);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// Type code followed by the int ID.
        /// </summary>
        public void UnlockPop(int propId)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)ServerServiceMsgType.UnlockPop);
            msg.Write(propId);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// The codec is built from the same client, so one proxy and its codec serve a single
        /// connection.
        /// </summary>
        public ServerServiceProxy(NetClient client)
        {
            this.client = client;
            messageEncoder = new MessageCodec(client);
        }

        /// <summary>
        /// Public, so other code can build a message in the same way and hand it to SendMessage.
        /// </summary>
        public NetOutgoingMessage CreateMessage()
        {
            return client.CreateMessage();
        }
        /// <summary>
        /// Encoding has to run before client.SendMessage, because once Lidgren sends a message the
        /// message is no longer the caller's to change. The NetSendResult returned tells how the
        /// send went.
        /// </summary>
        public NetSendResult SendMessage(NetOutgoingMessage msg, NetDeliveryMethod method)
        {
            messageEncoder.EncodeMessage(msg);
            return client.SendMessage(msg, method);
        }
    }
}
