    /*
     * Turns incoming server messages into typed C# events for the rest of the client.
     * RegisterHandlers links each ushort message code to a private handler. A reply handler reads
     * a result code, plus one object or an int for some messages, and raises the matching event. A
     * push handler passes the message buffer on unread. The public Raise methods fire the same
     * events with values supplied by the caller, so a subscriber gets the same arguments whether
     * or not a network message was involved.
     */
    using System;
    using Lidgren.Network;
    
    namespace Gravity.DontDance
    {
        public partial class ClientNetworkService
        {
            
            /// <summary>
            /// Every event has one private handler that raises it and one public Raise method that
            /// raises it directly.
            /// </summary>
            public event Action<AccountResult> ReplyCreateAccountEvent;
            public event Action<LoginResult, LoginReplyMessage> ReplyLoginEvent;
            public event Action<LoginResult> ReplyLogoutEvent;
            public event Action<LoginResult> ReplyReconnectEvent;
            public event Action<int> ReplyGetServerVersionEvent;
            public event Action<AccountResult> ReplySetUsernameEvent;
            public event Action<AccountResult> ReplySetUserIconEvent;
            public event Action<GameStateResult> ReplySetPlayerLevelEvent;
            public event Action<AccountResult> ReplySetDeviceTokenEvent;
            public event Action<AccountResult> ReplySetPlatformInfoEvent;
            /// <summary>
            /// The four push events receive the raw buffer, so each subscriber parses the payload
            /// itself.
            /// </summary>
            public event Action<NetBuffer> PushAccountDataEvent;
            public event Action<NetBuffer> PushGameStateDataEvent;
            public event Action<NetBuffer> PushMailboxDataEvent;
            public event Action<NetBuffer> PushSocialDataEvent;
            public event Action<SystemEventMessage> PushSystemEventEvent;
            public event Action<MailResult, int> ReplyReadMailEvent;
            public event Action<ServiceMailResult> ReplySendServiceMailEvent;
            public event Action<CloudStorageResult, CloudDocumentPackage> ReplyDownloadCloudDocumentEvent;
            public event Action<CloudStorageResult> ReplyUploadCloudDocumentEvent;
            public event Action<CloudStorageResult> ReplySyncCloudDocumentEvent;
        
            /// <summary>
            /// Each code is given to RegisterHandler once, and the code list here is the only link
            /// between a wire message and its handler.
            /// </summary>
            private void RegisterHandlers()
            {
                RegisterHandler(39017, ReplyCreateAccount);
                RegisterHandler(60295, ReplyLogin);
                RegisterHandler(46145, ReplyLogout);
                RegisterHandler(55608, ReplyReconnect);
                RegisterHandler(23190, ReplyGetServerVersion);
                RegisterHandler(38905, ReplySetUsername);
                RegisterHandler(17426, ReplySetUserIcon);
                RegisterHandler(55331, ReplySetPlayerLevel);
                RegisterHandler(49423, ReplySetDeviceToken);
                RegisterHandler(6290, ReplySetPlatformInfo);
                RegisterHandler(47000, PushAccountData);
                RegisterHandler(29861, PushGameStateData);
                RegisterHandler(18766, PushMailboxData);
                RegisterHandler(18156, PushSocialData);
                RegisterHandler(58754, PushSystemEvent);
                RegisterHandler(55693, ReplyReadMail);
                RegisterHandler(8785, ReplySendServiceMail);
                RegisterHandler(1391, ReplyDownloadCloudDocument);
                RegisterHandler(50946, ReplyUploadCloudDocument);
                RegisterHandler(15988, ReplySyncCloudDocument);
            }
        
            #region Handler
            /// <summary>
            /// The first Int32 of the payload is cast straight to AccountResult, so a number
            /// outside the enum's defined values still passes through unchanged.
            /// </summary>
            private void ReplyCreateAccount(NetIncomingMessage im)
            {
                var result = (AccountResult)im.ReadInt32();
            
                if(ReplyCreateAccountEvent != null)
                {
                    ReplyCreateAccountEvent(result);
                }
            }
            
            /// <summary>
            /// The payload is an Int32 result followed by a LoginReplyMessage object, and it must
            /// be read in that order.
            /// </summary>
            private void ReplyLogin(NetIncomingMessage im)
            {
                var result = (LoginResult)im.ReadInt32();
                // The reply object is read even when no one is subscribed, so the buffer is always
                // consumed the same way.
                var reply = (LoginReplyMessage)im.ReadObject(typeof(LoginReplyMessage));
            
                if(ReplyLoginEvent != null)
                {
                    ReplyLoginEvent(result, reply);
                }
            }
            
            /// <summary>
            /// Logout and reconnect replies both carry only a LoginResult code.
            /// </summary>
            private void ReplyLogout(NetIncomingMessage im)
            {
                var result = (LoginResult)im.ReadInt32();
            
                if(ReplyLogoutEvent != null)
                {
                    ReplyLogoutEvent(result);
                }
            }
            
            private void ReplyReconnect(NetIncomingMessage im)
            {
                var result = (LoginResult)im.ReadInt32();
            
                if(ReplyReconnectEvent != null)
                {
                    ReplyReconnectEvent(result);
                }
            }
            
            /// <summary>
            /// The value read here is an int with no enum cast, and subscribers receive it as it
            /// arrived.
            /// </summary>
            private void ReplyGetServerVersion(NetIncomingMessage im)
            {
                var versionCode = im.ReadInt32();
            
                if(ReplyGetServerVersionEvent != null)
                {
                    ReplyGetServerVersionEvent(versionCode);
                }
            }
            
            /// <summary>
            /// Set-username, set-icon, set-device-token and set-platform-info replies each carry a
            /// single AccountResult code.
            /// </summary>
            private void ReplySetUsername(NetIncomingMessage im)
            {
                var result = (AccountResult)im.ReadInt32();
            
                if(ReplySetUsernameEvent != null)
                {
                    ReplySetUsernameEvent(result);
                }
            }
            
            private void ReplySetUserIcon(NetIncomingMessage im)
            {
                var result = (AccountResult)im.ReadInt32();
            
                if(ReplySetUserIconEvent != null)
                {
                    ReplySetUserIconEvent(result);
                }
            }
            
            /// <summary>
            /// This reply is decoded as GameStateResult rather than AccountResult.
            /// </summary>
            private void ReplySetPlayerLevel(NetIncomingMessage im)
            {
                var result = (GameStateResult)im.ReadInt32();
            
                if(ReplySetPlayerLevelEvent != null)
                {
                    ReplySetPlayerLevelEvent(result);
                }
            }
            
            private void ReplySetDeviceToken(NetIncomingMessage im)
            {
                var result = (AccountResult)im.ReadInt32();
            
                if(ReplySetDeviceTokenEvent != null)
                {
                    ReplySetDeviceTokenEvent(result);
                }
            }
            
            private void ReplySetPlatformInfo(NetIncomingMessage im)
            {
                var result = (AccountResult)im.ReadInt32();
            
                if(ReplySetPlatformInfoEvent != null)
                {
                    ReplySetPlatformInfoEvent(result);
                }
            }
            
            /// <summary>
            /// The incoming message goes to subscribers with its read position untouched, so they
            /// start at the first byte of the payload.
            /// </summary>
            private void PushAccountData(NetIncomingMessage im)
            {
                if(PushAccountDataEvent != null)
                {
                    PushAccountDataEvent(im);
                }
            }
            
            /// <summary>
            /// As with account data, the game-state payload is passed on unread.
            /// </summary>
            private void PushGameStateData(NetIncomingMessage im)
            {
                if(PushGameStateDataEvent != null)
                {
                    PushGameStateDataEvent(im);
                }
            }
            
            /// <summary>
            /// The mailbox payload is passed on unread.
            /// </summary>
            private void PushMailboxData(NetIncomingMessage im)
            {
                if(PushMailboxDataEvent != null)
                {
                    PushMailboxDataEvent(im);
                }
            }
            
            /// <summary>
            /// The social payload is passed on unread.
            /// </summary>
            private void PushSocialData(NetIncomingMessage im)
            {
                if(PushSocialDataEvent != null)
                {
                    PushSocialDataEvent(im);
                }
            }
            
            /// <summary>
            /// Unlike the other push handlers, this one decodes the payload here into a
            /// SystemEventMessage before raising the event.
            /// </summary>
            private void PushSystemEvent(NetIncomingMessage im)
            {
                var msg = (SystemEventMessage)im.ReadObject(typeof(SystemEventMessage));
            
                if(PushSystemEventEvent != null)
                {
                    PushSystemEventEvent(msg);
                }
            }
            
            /// <summary>
            /// The payload is a MailResult followed by the Int32 id of the mail; the two reads must
            /// stay in this order.
            /// </summary>
            private void ReplyReadMail(NetIncomingMessage im)
            {
                var result = (MailResult)im.ReadInt32();
                var mailID = im.ReadInt32();
            
                if(ReplyReadMailEvent != null)
                {
                    ReplyReadMailEvent(result, mailID);
                }
            }
            
            /// <summary>
            /// This reply carries a single ServiceMailResult code.
            /// </summary>
            private void ReplySendServiceMail(NetIncomingMessage im)
            {
                var result = (ServiceMailResult)im.ReadInt32();
            
                if(ReplySendServiceMailEvent != null)
                {
                    ReplySendServiceMailEvent(result);
                }
            }
            
            /// <summary>
            /// The payload is a CloudStorageResult followed by a CloudDocumentPackage, and the
            /// package is read whatever the result code is.
            /// </summary>
            private void ReplyDownloadCloudDocument(NetIncomingMessage im)
            {
                var result = (CloudStorageResult)im.ReadInt32();
                var package = (CloudDocumentPackage)im.ReadObject(typeof(CloudDocumentPackage));
            
                if(ReplyDownloadCloudDocumentEvent != null)
                {
                    ReplyDownloadCloudDocumentEvent(result, package);
                }
            }
            
            /// <summary>
            /// Upload and sync replies both carry only a CloudStorageResult code.
            /// </summary>
            private void ReplyUploadCloudDocument(NetIncomingMessage im)
            {
                var result = (CloudStorageResult)im.ReadInt32();
            
                if(ReplyUploadCloudDocumentEvent != null)
                {
                    ReplyUploadCloudDocumentEvent(result);
                }
            }
            
            private void ReplySyncCloudDocument(NetIncomingMessage im)
            {
                var result = (CloudStorageResult)im.ReadInt32();
            
                if(ReplySyncCloudDocumentEvent != null)
                {
                    ReplySyncCloudDocumentEvent(result);
                }
            }
            
            #endregion
            
            #region Raise
            /// <summary>
            /// Raises ReplyCreateAccountEvent with a caller-supplied result and reads nothing from
            /// the network.
            /// </summary>
            public void RaiseReplyCreateAccountEvent(AccountResult result)
            {
                if (ReplyCreateAccountEvent != null)
                {
                    ReplyCreateAccountEvent(result);
                }
            }
            
            /// <summary>
            /// Subscribers get exactly the reply object passed in, which may be null.
            /// </summary>
            public void RaiseReplyLoginEvent(LoginResult result, LoginReplyMessage reply)
            {
                if (ReplyLoginEvent != null)
                {
                    ReplyLoginEvent(result, reply);
                }
            }
            
            public void RaiseReplyLogoutEvent(LoginResult result)
            {
                if (ReplyLogoutEvent != null)
                {
                    ReplyLogoutEvent(result);
                }
            }
            
            public void RaiseReplyReconnectEvent(LoginResult result)
            {
                if (ReplyReconnectEvent != null)
                {
                    ReplyReconnectEvent(result);
                }
            }
            
            /// <summary>
            /// Passes versionCode through as given, like the handler does with the value it reads.
            /// </summary>
            public void RaiseReplyGetServerVersionEvent(int versionCode)
            {
                if (ReplyGetServerVersionEvent != null)
                {
                    ReplyGetServerVersionEvent(versionCode);
                }
            }
            
            public void RaiseReplySetUsernameEvent(AccountResult result)
            {
                if (ReplySetUsernameEvent != null)
                {
                    ReplySetUsernameEvent(result);
                }
            }
            
            public void RaiseReplySetUserIconEvent(AccountResult result)
            {
                if (ReplySetUserIconEvent != null)
                {
                    ReplySetUserIconEvent(result);
                }
            }
            
            public void RaiseReplySetPlayerLevelEvent(GameStateResult result)
            {
                if (ReplySetPlayerLevelEvent != null)
                {
                    ReplySetPlayerLevelEvent(result);
                }
            }
            
            public void RaiseReplySetDeviceTokenEvent(AccountResult result)
            {
                if (ReplySetDeviceTokenEvent != null)
                {
                    ReplySetDeviceTokenEvent(result);
                }
            }
            
            public void RaiseReplySetPlatformInfoEvent(AccountResult result)
            {
                if (ReplySetPlatformInfoEvent != null)
                {
                    ReplySetPlatformInfoEvent(result);
                }
            }
            
            /// <summary>
            /// The push Raise methods take any NetBuffer, so subscribers must read it from whatever
            /// position the caller left it at.
            /// </summary>
            public void RaisePushAccountDataEvent(NetBuffer buffer)
            {
                if (PushAccountDataEvent != null)
                {
                    PushAccountDataEvent(buffer);
                }
            }
            
            public void RaisePushGameStateDataEvent(NetBuffer buffer)
            {
                if (PushGameStateDataEvent != null)
                {
                    PushGameStateDataEvent(buffer);
                }
            }
            
            public void RaisePushMailboxDataEvent(NetBuffer buffer)
            {
                if (PushMailboxDataEvent != null)
                {
                    PushMailboxDataEvent(buffer);
                }
            }
            
            public void RaisePushSocialDataEvent(NetBuffer buffer)
            {
                if (PushSocialDataEvent != null)
                {
                    PushSocialDataEvent(buffer);
                }
            }
            
            /// <summary>
            /// Raises the system event with an already built message instead of one decoded from a
            /// buffer.
            /// </summary>
            public void RaisePushSystemEventEvent(SystemEventMessage msg)
            {
                if (PushSystemEventEvent != null)
                {
                    PushSystemEventEvent(msg);
                }
            }
            
            /// <summary>
            /// Takes the same pair that ReplyReadMail reads: a result code, then a mail id.
            /// </summary>
            public void RaiseReplyReadMailEvent(MailResult result, int mailID)
            {
                if (ReplyReadMailEvent != null)
                {
                    ReplyReadMailEvent(result, mailID);
                }
            }
            
            public void RaiseReplySendServiceMailEvent(ServiceMailResult result)
            {
                if (ReplySendServiceMailEvent != null)
                {
                    ReplySendServiceMailEvent(result);
                }
            }
            
            /// <summary>
            /// Takes the same pair that ReplyDownloadCloudDocument reads: a result code, then a
            /// package.
            /// </summary>
            public void RaiseReplyDownloadCloudDocumentEvent(CloudStorageResult result, CloudDocumentPackage package)
            {
                if (ReplyDownloadCloudDocumentEvent != null)
                {
                    ReplyDownloadCloudDocumentEvent(result, package);
                }
            }
            
            public void RaiseReplyUploadCloudDocumentEvent(CloudStorageResult result)
            {
                if (ReplyUploadCloudDocumentEvent != null)
                {
                    ReplyUploadCloudDocumentEvent(result);
                }
            }
            
            /// <summary>
            /// Calls with no subscriber do nothing.
            /// </summary>
            public void RaiseReplySyncCloudDocumentEvent(CloudStorageResult result)
            {
                if (ReplySyncCloudDocumentEvent != null)
                {
                    ReplySyncCloudDocumentEvent(result);
                }
            }
            
            #endregion
        }
    }
