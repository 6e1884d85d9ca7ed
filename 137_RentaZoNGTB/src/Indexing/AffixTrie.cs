/*
 * Stores words in a character trie capped at a maximum depth and, for a query word, lists the
 * lengths of stored words that prefix it. AddWord builds paths; GetPrefixes walks them, writing
 * lengths in ascending order to a caller's span.
 */
using System;
using System.Collections.Immutable;

namespace RentaZo.NGTB.Indexing;

public sealed class AffixTrie : IAffixLookup
{
    private readonly TrieNode _root = new();
    private readonly int _maxDepth;

    public AffixTrie(int maxDepth = 20) => _maxDepth = maxDepth;

    /// <summary>
    /// Past the cap, the node at depth maxDepth is flagged truncated and marked as an end.
    /// </summary>
    public void AddWord(ReadOnlySpan<char> word)
    {
        var current = _root;
        var depth = 0;
        foreach (var ch in word)
        {
            depth++;
            if (depth > _maxDepth)
            {
                current.IsTruncated = true;
                break;
            }
            current = current.GetOrAddChild(ch);
        }
        current.IsValidEnd = true;
    }

    public (int count, bool overflowed) GetPrefixes(ReadOnlySpan<char> word, Span<int> output)
    {
        var current = _root;
        var overflowed = false;
        var count = 0;

        for (var i = 0; i < word.Length; i++)
        {
            var child = current.FindChild(word[i]);
            if (child is null)
                break;
            current = child;

            if (current.IsValidEnd)
            {
                if (count >= output.Length) { overflowed = true; break; }
                output[count++] = i + 1;
            }

            // A truncated node adds one more length and ends the walk: cap 3 with "abcde" stored
            // gives 3 and 4 for "abcdx".
            if (current.IsTruncated)
            {
                if (i + 1 >= word.Length) break;
                if (count >= output.Length) { overflowed = true; break; }
                output[count++] = i + 2;
                break;
            }
        }

        return (count, overflowed);
    }
}
