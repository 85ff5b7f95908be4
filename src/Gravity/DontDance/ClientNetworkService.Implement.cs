    /*
     * Makes ClientNetworkService a single lazily created instance and builds its table of message
     * handlers. The private constructor creates the handler table and then fills it through
     * RegisterHandlers, so every code is registered before Instance returns.
     */
    using System.Reflection;
    using Lidgren.Network;
    
    namespace Gravity.DontDance
    {
        public partial class ClientNetworkService
        {
            
            private class Nested
            {
                /// <summary>
                /// An explicit static constructor makes the runtime create instance only when
                /// Nested is first touched, which happens on the first read of Instance.
                /// </summary>
                static Nested()
                {
                }
        
                internal static readonly ClientNetworkService instance = new ClientNetworkService();
            }
        
            public IServerNetworkService ServerService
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
        
            public static ClientNetworkService Instance
            {
                get
                {
                    return Nested.instance;
                }
            }
        
            /// <summary>
            /// handlers must be assigned before RegisterHandlers runs, because each registration
            /// adds to this table.
            /// </summary>
            private ClientNetworkService()
            {
                handlers = new NetworkMessageHandlers();
                RegisterHandlers();
            }
        
            private void RegisterHandler(ushort msgType, NetworkMessageDelegate handler)
            {
                handlers.RegisterHandler(msgType, handler);
            }
        
            internal NetworkMessageHandlers handlers;
            /// <summary>
            /// ServerService only stores and returns this value; nothing shown here sets it on its
            /// own.
            /// </summary>
            IServerNetworkService serverService;
            private static readonly ILogger logger = new UnityLogger(MethodBase.GetCurrentMethod().DeclaringType);
        }
    }
