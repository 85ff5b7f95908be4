using Gravity.DontDance;
using Lidgren.Network;
using UnityEngine;
namespace Gravity.DontDance
{
    public class ServerServiceProxy : IServerService
    {
        private static readonly ILogger logger = new UnityLogger (System.Reflection.MethodBase.GetCurrentMethod ().DeclaringType);

        private NetClient client;
        private MessageCodec messageEncoder;

        public void CreateAccount(string username, string password)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)3795);
            msg.Write(username);
            msg.Write(password);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void Login(string username, string password)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)47378);
            msg.Write(username);
            msg.Write(password);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void Logout()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)56275);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void SetUsername(string username)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)24157);
            msg.Write(username);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void SetUserIcon(string icon)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)36278);
            msg.Write(icon);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void GetPlayerData()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)41605);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void GetInventoryData()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)18886);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void GetStateData()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)24355);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void BuyShopItem(string id)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)20507);
            msg.Write(id);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void BuyItem(ItemType itemType, string itemID, bool isViewAds)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)20552);
            msg.Write((int)itemType);
            msg.Write(itemID);
            msg.Write(isViewAds);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void SelectCharacter(ItemType itemType, string itemID)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)18888);
            msg.Write((int)itemType);
            msg.Write(itemID);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void StartStoryLevel(int levelID)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)3741);
            msg.Write(levelID);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void EndStoryLevel(LevelEndMessage message)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)35854);
            msg.WriteObject(message);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void StartEndlessLevel(string levelID)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)60859);
            msg.Write(levelID);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void EndEndlessLevel(LevelEndMessage message)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)31831);
            msg.WriteObject(message);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void ReviveCharacter(bool isViewAds)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)40746);
            msg.Write(isViewAds);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void GetViewAdCountDown()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)12624);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void ViewAd(AdCategory category)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)21199);
            msg.Write((int)category);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void OpenGachabox(GachaboxType gachaboxType)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)40070);
            msg.Write((int)gachaboxType);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void GetFreeGachaboxCountdown(GachaboxType gachaboxType)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)16992);
            msg.Write((int)gachaboxType);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void OpenAdsGachabox()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)43062);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void ClaimAdsGachaboxReward()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)62069);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void SetTutorialState(int stateCount)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)2376);
            msg.Write(stateCount);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void GetTutorialState()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)1607);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void SetTutorialFlag(uint flag)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)20157);
            msg.Write(flag);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void GetTutorialFlag()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)16809);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void ClaimDailyReward()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)20124);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void ClaimDailyMission(int missionID)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)1954);
            msg.Write(missionID);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void ClaimPlayerLevelReward(int newPlayerLevel)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)29029);
            msg.Write(newPlayerLevel);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void StartLevel(int curLevelId)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)48894);
            msg.Write(curLevelId);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void EndLevel(int curLevelId)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)18566);
            msg.Write(curLevelId);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public void UnlockPop(int propId)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)34581);
            msg.Write(propId);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        public ServerServiceProxy(NetClient client)
        {
            this.client = client;
            messageEncoder = new MessageCodec(client);
        }

        public NetOutgoingMessage CreateMessage()
        {
            return client.CreateMessage();
        }
        public NetSendResult SendMessage(NetOutgoingMessage msg, NetDeliveryMethod method)
        {
            messageEncoder.EncodeMessage(msg);
            return client.SendMessage(msg, method);
        }
    }
}
