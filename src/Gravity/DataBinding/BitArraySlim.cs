/*
 * Bit i is stored in int i/32, at position i%32 inside that int.
 */
namespace Gravity.DataBinding
{
    /// <summary>
    /// A fixed number of bits packed into ints.
    /// </summary>
    public class BitArraySlim
    {
        private readonly int[] words;

        public BitArraySlim(int size)
        {
            // Rounds up to whole ints: a size of 33 gives (33+31)/32 = 2 ints.
            words = new int[(size + 31) / 32];
        }

        public bool this[int index]
        {
            // For index 37, index >> 5 gives int 1 and index & 31 gives bit 5.
            get { return (words[index >> 5] & (1 << (index & 31))) != 0; }
            set
            {
                if (value)
                {
                    words[index >> 5] |= 1 << (index & 31);
                }
                else
                {
                    words[index >> 5] &= ~(1 << (index & 31));
                }
            }
        }

        public void SetAll(bool value)
        {
            for (int i = 0; i < words.Length; i++)
            {
                // Setting -1 turns on all 32 bits, including the spare bits past size.
                words[i] = value ? -1 : 0;
            }
        }
    }
}
