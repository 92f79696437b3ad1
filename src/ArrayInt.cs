/*
 * Wraps an int array with an indexer; Array must be set before indexing, or the indexer throws.
 */
namespace cyberio
{
    public class ArrayInt
    {
        public int[] Array;

        public int this[int index]
        {
            get { return this.Array[index]; }
            set { this.Array[index] = value; }
        }
    }
}
