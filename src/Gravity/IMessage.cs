/*
 * A network message that writes itself into a Lidgren buffer and reads itself back from one, field
 * by field in the same order. Markable messages write a dirty-bit mask first and then only the
 * flagged fields.
 */
using Lidgren.Network;

namespace Gravity
{
	public interface IMessage
	{
		void Serialize(NetBuffer buffer);
		void Deserialize(NetBuffer buffer);
	}
}
