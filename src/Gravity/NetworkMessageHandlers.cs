/*
 * Keeps one delegate per ushort message type so a dispatcher can look up the handler for an
 * incoming message. Registering the same type again replaces the earlier delegate and logs a
 * warning. Unregistering an unknown type only logs. Looking up an unknown type returns null
 * instead of throwing.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Gravity
{
    public class NetworkMessageHandlers
    {
        private Dictionary<ushort, NetworkMessageDelegate> handlers = new Dictionary<ushort, NetworkMessageDelegate>();

        /// <summary>
        /// A single static logger for the class, tagged with this type's full name.
        /// </summary>
        private readonly static ILogger logger = new UnityLogger(MethodBase.GetCurrentMethod().DeclaringType);

		public void RegisterHandler(ushort msgType, NetworkMessageDelegate handler)
        {
			if (handler == null)
			{
				logger.Error($"Handler is null");
            	return;
			}

            if (handlers.ContainsKey(msgType))
			{
                logger.Warn("Replace replace {0}", msgType);
                handlers.Remove(msgType);
            }

			logger.Trace("RegisterHandler msgType: {0} handler {1}", msgType, handler.Method.Name);
            handlers.Add(msgType, handler);
        }

        public void UnregisterHandler(ushort msgType)
        {
			if (!handlers.ContainsKey(msgType))
			{
				logger.Warn($"Unregistered msgType " + msgType);
				return;
			}

			logger.Trace("UnregisterHandler msgType: {0}", msgType);
			handlers.Remove(msgType);
		}

        /// <summary>
        /// Uses Dictionary.Add, so a message type already registered here makes Dictionary throw
        /// ArgumentException partway through the copy. Unlike RegisterHandler, this does not
        /// replace.
        /// </summary>
        public void AddHandlers(NetworkMessageHandlers newHandlers)
        {
            foreach (var kv in newHandlers.handlers)
            {
                handlers.Add(kv.Key, kv.Value);
            }
        }

		/// <summary>
		/// A null result means no handler is registered for msgType.
		/// </summary>
		public NetworkMessageDelegate GetHandler(ushort msgType)
		{
			if (handlers.ContainsKey(msgType))
			{
				return handlers[msgType];
			}

			return null;
		}

		public void ClearHandler()
		{
			if (handlers != null)
			{
				handlers.Clear();
			}
		}
	}
}
