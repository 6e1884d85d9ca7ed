/*
 * Node of a character trie whose children are kept in an array of (char, node) pairs sorted by
 * character. FindChild binary-searches that array, and GetOrAddChild inserts a missing character
 * at its sorted place by copying into a new array one slot longer. FindChild only finds children
 * correctly while that sort order holds.
 */
using System;

namespace RentaZo.NGTB.Indexing
{
    internal sealed class TrieNode
    {
        // Sorted by char for binary search; empty array until first child is added
        private (char C, TrieNode Node)[] _children = Array.Empty<(char, TrieNode)>();

        public bool IsValidEnd { get; set; }
        public bool IsTruncated { get; set; }

        public TrieNode? FindChild(char c)
        {
            int lo = 0, hi = _children.Length - 1;
            while (lo <= hi)
            {
                // The midpoint is computed with a shift of the sum of two non-negative indices.
                int mid = (lo + hi) >> 1;
                if (_children[mid].C == c) return _children[mid].Node;
                if (_children[mid].C < c) lo = mid + 1;
                else hi = mid - 1;
            }
            return null;
        }

        public TrieNode GetOrAddChild(char c)
        {
            var existing = FindChild(c);
            if (existing != null) return existing;

            var child = new TrieNode();
            var newChildren = new (char, TrieNode)[_children.Length + 1];
            // A linear scan finds the first child with a larger character. Inserting there
            // preserves the ordering that the binary search needs.
            int insertAt = 0;
            while (insertAt < _children.Length && _children[insertAt].C < c) insertAt++;
            Array.Copy(_children, 0, newChildren, 0, insertAt);
            newChildren[insertAt] = (c, child);
            Array.Copy(_children, insertAt, newChildren, insertAt + 1, _children.Length - insertAt);
            // Each new child costs a full array copy, in exchange for a compact, sorted child
            // list.
            _children = newChildren;
            return child;
        }
    }
}
