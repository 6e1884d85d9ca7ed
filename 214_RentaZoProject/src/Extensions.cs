using RentaZo.Networking.Common;
using RentaZo.Project;

namespace RentaZo.Project
{
    public static class Extensions
    {
        /// <summary>
        /// Counts the unlocked rows in an inclusive, 0-based index span. It returns -1 when source
        /// is null or empty or endPoint is past the end, so callers get -1 rather than an
        /// exception.
        /// </summary>
        public static int NumOfRowsNoLocked(this RentaZo.Networking.Common.ServerProject.RowStatistics[] source, int startPoint, int endPoint)
        {
            if (source == null || endPoint >= source.Length || source.Length < 1)
            {
                return -1;
            }
            int p = 0;
            // A negative startPoint is not checked and throws IndexOutOfRangeException. When
            // startPoint is greater than endPoint, the result is 0.
            for (int i = startPoint; i <= endPoint; ++i)
            {
                if (!source[i].Locked)
                {
                    p++;
                }
            }
            return p;
        }

        /// <summary>
        /// Sums CharCount over the unlocked rows in an inclusive, 0-based span, with the same -1
        /// result for bad input as NumOfRowsNoLocked.
        /// </summary>
        public static int NumOfCharacters(this RentaZo.Networking.Common.ServerProject.RowStatistics[] source, int startPoint, int endPoint)
        {
            if (source == null || endPoint >= source.Length || source.Length < 1)
            {
                return -1;
            }
            int p = 0;
            for (int i = startPoint; i <= endPoint; ++i)
            {
                if (!source[i].Locked)
                {
                    p += source[i].CharCount;
                }
            }
            return p;
        }

        /// <summary>
        /// An extension method which counts the words of the unlocked rows between the two indices. 
        /// </summary>
        /// <param name="source">The collection of row statistics.</param>
        /// <param name="startPoint">The starting point for word counting.</param>
        /// <param name="endPoint">The ending point for word counting.</param>
        /// <returns>The number of words in these rows.</returns>
        public static int NumOfWords(this RentaZo.Networking.Common.ServerProject.RowStatistics[] source, int startPoint, int endPoint)
        {
            if (source == null || endPoint >= source.Length || source.Length < 1)
            {
                return -1;
            }
            int p = 0;
            // Locked rows add nothing, so the total matches what the divide methods split on.
            for (int i = startPoint; i <= endPoint; ++i)
            {
                if (!source[i].Locked)
                {
                    p += source[i].WordCount;
                }
            }
            return p;
        }
    }
}
