/*
 * Defers IServerService calls instead of sending them at once. Each interface method captures its
 * arguments in a lambda that calls the wrapped service, and appends it to writeQueue. Nothing
 * reaches the wrapped service until a consumer calls GetQueue and invokes the actions it returns.
 * GetQueue swaps the two queues, so new calls land in one queue while the other is being drained.
 * This lets requests be collected in one place and run in another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Gravity.DontDance;
using Lidgren.Network;
using UnityEngine;
namespace Gravity.DontDance
{
    public class ServerServiceWrapper : IServerService
    {
        private static readonly ILogger logger = new UnityLogger (System.Reflection.MethodBase.GetCurrentMethod ().DeclaringType);

        /// <summary>
        /// The real service that every queued action calls, for instance a ServerServiceProxy.
        /// </summary>
        private IServerService serverService;

        /// <summary>
        /// Double buffer: readQueue is handed out by GetQueue to be drained, while writeQueue
        /// receives new calls.
        /// </summary>
        private Queue<Action> readQueue;
        private Queue<Action> writeQueue;

        /// <summary>
        /// Like every interface method below, this returns at once, having only queued the call;
        /// the real request is made when the consumer invokes the action.
        /// </summary>
        public void CreateAccount(string username, string password)
        {
            SendMessage(() => serverService.CreateAccount(username, password));
        }
        public void Login(string username, string password)
        {
            SendMessage(() => serverService.Login(username, password));
        }
        public void Logout()
        {
            SendMessage(() => serverService.Logout());
        }
        public void SetUsername(string username)
        {
            SendMessage(() => serverService.SetUsername(username));
        }
        public void SetUserIcon(string icon)
        {
            SendMessage(() => serverService.SetUserIcon(icon));
        }
        public void GetPlayerData()
        {
            SendMessage(() => serverService.GetPlayerData());
        }
        public void GetInventoryData()
        {
            SendMessage(() => serverService.GetInventoryData());
        }
        public void GetStateData()
        {
            SendMessage(() => serverService.GetStateData());
        }
        public void BuyShopItem(string id)
        {
            SendMessage(() => serverService.BuyShopItem(id));
        }
        /// <summary>
        /// The captured values are enums, a bool and a string, so nothing the caller does
        /// afterwards can change what the action sends.
        /// </summary>
        public void BuyItem(ItemType itemType, string itemID, bool isViewAds)
        {
            SendMessage(() => serverService.BuyItem(itemType, itemID, isViewAds));
        }
        public void SelectCharacter(ItemType itemType, string itemID)
        {
            SendMessage(() => serverService.SelectCharacter(itemType, itemID));
        }
        public void StartStoryLevel(int levelID)
        {
            SendMessage(() => serverService.StartStoryLevel(levelID));
        }
        /// <summary>
        /// The lambda captures the LevelEndMessage reference, not a copy, so changes made to that
        /// object before the queue is drained are what gets sent.
        /// </summary>
        public void EndStoryLevel(LevelEndMessage message)
        {
            SendMessage(() => serverService.EndStoryLevel(message));
        }
        public void StartEndlessLevel(string levelID)
        {
            SendMessage(() => serverService.StartEndlessLevel(levelID));
        }
        /// <summary>
        /// Same capture by reference as EndStoryLevel.
        /// </summary>
        public void EndEndlessLevel(LevelEndMessage message)
        {
            SendMessage(() => serverService.EndEndlessLevel(message));
        }
        public void ReviveCharacter(bool isViewAds)
        {
            SendMessage(() => serverService.ReviveCharacter(isViewAds));
        }
        public void GetViewAdCountDown()
        {
            SendMessage(() => serverService.GetViewAdCountDown());
        }
        public void ViewAd(AdCategory category)
        {
            SendMessage(() => serverService.ViewAd(category));
        }
        public void OpenGachabox(GachaboxType gachaboxType)
        {
            SendMessage(() => serverService.OpenGachabox(gachaboxType));
        }
        public void GetFreeGachaboxCountdown(GachaboxType gachaboxType)
        {
            SendMessage(() => serverService.GetFreeGachaboxCountdown(gachaboxType));
        }
        public void OpenAdsGachabox()
        {
            SendMessage(() => serverService.OpenAdsGachabox());
        }
        public void ClaimAdsGachaboxReward()
        {
            SendMessage(() => serverService.ClaimAdsGachaboxReward());
        }
        public void SetTutorialState(int stateCount)
        {
            SendMessage(() => serverService.SetTutorialState(stateCount));
        }
        public void GetTutorialState()
        {
            SendMessage(() => serverService.GetTutorialState());
        }
        public void SetTutorialFlag(uint flag)
        {
            SendMessage(() => serverService.SetTutorialFlag(flag));
        }
        public void GetTutorialFlag()
        {
            SendMessage(() => serverService.GetTutorialFlag());
        }
        public void ClaimDailyReward()
        {
            SendMessage(() => serverService.ClaimDailyReward());
        }
        public void ClaimDailyMission(int missionID)
        {
            SendMessage(() => serverService.ClaimDailyMission(missionID));
        }
        public void ClaimPlayerLevelReward(int newPlayerLevel)
        {
            SendMessage(() => serverService.ClaimPlayerLevelReward(newPlayerLevel));
        }
        public void StartLevel(int curLevelId)
        {
            SendMessage(() => serverService.StartLevel(curLevelId));
        }
        public void EndLevel(int curLevelId)
        {
            SendMessage(() => serverService.EndLevel(curLevelId));
        }
        public void UnlockPop(int propId)
        {
            SendMessage(() => serverService.UnlockPop(propId));
        }

        /// <summary>
        /// Both queues start empty, and no call is forwarded until GetQueue is drained.
        /// </summary>
        public ServerServiceWrapper(IServerService serverService)
        {
            this.serverService = serverService;
            writeQueue = new Queue<Action>();
            readQueue = new Queue<Action>();
        }

        /// <summary>
        /// Queue keeps first-in-first-out order, so the actions run in the order the calls were
        /// made.
        /// </summary>
        public void SendMessage(Action action)
        {
            writeQueue.Enqueue(action);
        }
        /// <summary>
        /// Returns readQueue after Utility.Swap on the two queue fields, so what comes back is
        /// everything queued since the last call, and new calls go to the other queue. The caller
        /// must empty it before calling again. On the next swap it becomes writeQueue, and any
        /// leftover actions would be mixed in with new ones. Example: A and B are queued, GetQueue
        /// returns [A, B], then C goes to the other queue and is returned by the next GetQueue.
        /// </summary>
        public Queue<Action> GetQueue()
        {
            Utility.Swap(ref writeQueue, ref readQueue);
            return readQueue;
        }
    }
}
