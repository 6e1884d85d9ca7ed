namespace Bridarix.Utils
{
    /// <summary>
    /// Two values that can be read and set in place.
    /// </summary>
    public class Pair<TFirst, TSecond>
    {
        public TFirst First;
        public TSecond Second;

        public Pair()
        {
        }

        public Pair(TFirst first, TSecond second)
        {
            First = first;
            Second = second;
        }
    }
}
