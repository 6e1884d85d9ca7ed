using System.Collections.Generic;

namespace Bridarix.Utils
{
    /// <summary>
    /// Finds the differences between two sequences as the fewest deletions from A and insertions
    /// from B (a longest common subsequence).
    /// </summary>
    public class Diff
    {
        /// <summary>
        /// One change: deletedA elements of A from StartA are replaced by insertedB elements of B
        /// from StartB.
        /// </summary>
        public struct Item
        {
            public int StartA;
            public int StartB;
            public int deletedA;
            public int insertedB;
        }

        /// <summary>
        /// The changes turning a into b, in order of position.
        /// </summary>
        public static Item[] DiffDiffable(IDiffable a, IDiffable b)
        {
            int n = a.Length, m = b.Length;
            // lcs[i, j]: length of the longest common subsequence of a[i..] and b[j..].
            int[,] lcs = new int[n + 1, m + 1];
            for (int i = n - 1; i >= 0; i--)
                for (int j = m - 1; j >= 0; j--)
                    lcs[i, j] = a.DEqual(i, b, j) ? lcs[i + 1, j + 1] + 1 : System.Math.Max(lcs[i + 1, j], lcs[i, j + 1]);

            List<Item> items = new List<Item>();
            int x = 0, y = 0;
            while (x < n || y < m)
            {
                if (x < n && y < m && a.DEqual(x, b, y))
                {
                    x++;
                    y++;
                    continue;
                }
                Item item = new Item { StartA = x, StartB = y };
                while ((x < n || y < m) && !(x < n && y < m && a.DEqual(x, b, y)))
                {
                    if (y >= m || (x < n && lcs[x + 1, y] >= lcs[x, y + 1]))
                    {
                        x++;
                        item.deletedA++;
                    }
                    else
                    {
                        y++;
                        item.insertedB++;
                    }
                }
                items.Add(item);
            }
            return items.ToArray();
        }

        /// <summary>
        /// The changes turning array a into array b, elements compared with their Equals.
        /// </summary>
        public static Item[] DiffArrays<T>(T[] a, T[] b)
        {
            return DiffDiffable(new ArrayDiffable<T>(a), new ArrayDiffable<T>(b));
        }

        /// <summary>
        /// The changes turning list a into list b, elements compared with their Equals.
        /// </summary>
        public static Item[] DiffLists<T>(List<T> a, List<T> b)
        {
            return DiffArrays(a.ToArray(), b.ToArray());
        }

        private class ArrayDiffable<T> : IDiffable
        {
            private readonly T[] items;

            public ArrayDiffable(T[] items) { this.items = items; }

            public int Length => items.Length;

            public bool DEqual(int ix, IDiffable other, int otherIX)
            {
                return EqualityComparer<T>.Default.Equals(items[ix], ((ArrayDiffable<T>)other).items[otherIX]);
            }
        }
    }
}
