/*
 * Handler of one incoming data message type; NetworkMessageHandlers maps a ushort type to it. The
 * message arrives decoded and positioned after its type id.
 */
using Lidgren.Network;

namespace Gravity
{
	public delegate void NetworkMessageDelegate(NetIncomingMessage im);
}
