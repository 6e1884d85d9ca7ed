using System;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Indexing;

/// <summary>
/// Quick word hash function used by the fuzzy matcher's frequency tables.
/// Each character contributes <c>(prev + c) * 611957²</c> to the running hash,
/// giving a fast O(n) position-dependent hash. All arithmetic wraps in 32 bits.
/// </summary>
public static class WordHasher
{
    /// <summary>
    /// All products wrap modulo 2^32 in unchecked uint arithmetic, so long words silently overflow
    /// by design.
    /// </summary>
    private const uint Coeff = 611_957u;

    /// <summary>
    /// Coefficient squared, wrapped to 32 bits.
    /// </summary>
    private static readonly uint CoeffSquared = unchecked(Coeff * Coeff);

    /// <summary>
    /// Forward Hash: iterate the characters and accumulate
    /// <c>(hash + c) * CoeffSquared</c> using wrapping uint arithmetic.
    /// </summary>
    public static uint Hash(ReadOnlySpan<char> chars)
    {
        // Starting at 0 makes the empty span hash to 0, and a leading NUL char hash to 0 as well.
        uint hash = 0;
        foreach (char c in chars)
            hash = (hash + c) * CoeffSquared;
        return hash;
    }

    /// <summary>
    /// Reverse Hash: iterates the characters and adds each character's
    /// contribution at a progressively larger position multiplier.
    /// </summary>
    public static uint ReverseHash(ReadOnlySpan<char> chars)
    {
        uint hash = 0;
        uint mult = 1;
        foreach (char c in chars)
        {
            // The multiplier is raised before use, so the first character is weighted by
            // CoeffSquared, not by 1. Hashing "ab" gives 'a'·C² + 'b'·C⁴ with C² wrapped.
            mult *= CoeffSquared;
            hash += c * mult;
        }
        return hash;
    }

    /// <summary>
    /// Incremental function for sliding windows during the scan:
    /// accumulates the hash contribution of a single character.
    /// </summary>
    public static uint HashIncremental(uint currentHash, char c)
        => (currentHash + c) * CoeffSquared;

    /// <summary>
    /// Incremental reverse hash: accumulates the contribution of one character.
    /// <paramref name="multiplier"/> must be pre-initialised to 1 and persists
    /// across calls.
    /// </summary>
    public static uint ReverseHashIncremental(uint currentHash, ref uint multiplier, char c)
    {
        // Same ordering as ReverseHash, so feeding a word char by char from multiplier 1
        // reproduces ReverseHash for that word.
        multiplier = multiplier * CoeffSquared;
        return currentHash + c * multiplier;
    }
}
