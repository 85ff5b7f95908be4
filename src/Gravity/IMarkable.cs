/*
 * An object that marks its changed fields as bits of an int mask (bit n for field n). -1 means
 * every field is changed, 0 that nothing is.
 */
namespace Gravity
{
	public interface IMarkable
	{
		int DirtyFlags { get; set; }
	}
}
