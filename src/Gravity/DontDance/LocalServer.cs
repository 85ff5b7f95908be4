/*
 * Connects the client to the game server. ClientNetworkService sends its server calls through a
 * network proxy, while ClientService talks to a LocalServerService wrapped in
 * ServerServiceWrapper, which can itself reach the remote proxy. Init must run before Update or
 * Shutdown.
 */
using Gravity.DontDance;
using System;
using System.Collections.Generic;

namespace Gravity.DontDance
{
    public class LocalServer : IServer
    {
        private LocalServerService localServerService;
        private ServerServiceWrapper serverServiceWrapper;
        private NetworkCore networkClient;

        public void Init()
        {
            networkClient = NetworkCore.Instance;

            var clientService = ClientService.Instance;
            var clientNetworkService = ClientNetworkService.Instance;
            ServerNetworkServiceProxy remoteServerService = new ServerNetworkServiceProxy(networkClient.Client);

            // Local server service
            localServerService = LocalServerService.Instance;
            localServerService.clientService = clientService;
            localServerService.remoteServerService = remoteServerService;
            localServerService.Init();

            serverServiceWrapper = new ServerServiceWrapper(localServerService);

            // Setup bindings
            clientNetworkService.ServerService = remoteServerService;
            clientService.ServerService = serverServiceWrapper;

            // Existing handlers are dropped so only ClientNetworkService's handlers process
            // incoming messages.
            networkClient.Handlers.ClearHandler();
            networkClient.Handlers.AddHandlers(clientNetworkService.handlers);
        }

        public void Update()
        {
            // Incoming network messages are handled first, then the wrapper's queued actions run.
            networkClient.GetMessage();

            Queue<Action> queuedActions = serverServiceWrapper.GetQueue();
            // Drains the queue completely, including actions that earlier actions enqueue during
            // this loop.
            while(queuedActions.Count > 0)
            {
                queuedActions.Dequeue().Invoke();
            }
        }

        public void Shutdown()
        {
            networkClient.Shutdown();
            localServerService.EndGame();
            localServerService.Shutdown();
        }
    }
}
