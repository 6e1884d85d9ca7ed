using System;

namespace RentaZo.NGTB.Fuzzy;

/// <summary>
/// Reusable <c>ushort[]</c> scratch buffers for the DP matrix and weights
/// table. The batch path can't afford a fresh matrix per call at the scale
/// of 100s of terms × 100s of segments, so the matcher threads a
/// <see cref="SellersWorkspace"/> through
/// <see cref="LevenshteinCalculator.FindSubstringMatches(ReadOnlySpan{char}, ReadOnlySpan{char}, LevenshteinSettings, SellersWorkspace, Span{FuzzyHit})"/> and
/// <see cref="LevenshteinCalculator.CollectMatches(ReadOnlySpan{char}, ReadOnlySpan{char}, LevenshteinSettings, SellersWorkspace, Span{FuzzyHit})"/> to reuse the
/// same buffer across calls.
///
/// <para>Grows on demand to the requested size. Caller must not retain spans
/// returned across a subsequent GetMatrix/GetWeights call that may have
/// resized the underlying array.</para>
/// </summary>
public sealed class SellersWorkspace
{
    private ushort[] _matrix = Array.Empty<ushort>();
    private ushort[] _weights = Array.Empty<ushort>();

    /// <summary>
    /// Returns a span covering exactly <paramref name="size"/>
    /// cells of the shared matrix buffer.
    /// </summary>
    public System.Span<ushort> GetMatrix(int size)
    {
        // The buffer only grows, never shrinks, so a workspace keeps its largest-seen matrix
        // alive. It is not thread-safe, and a new array discards the old contents.
        if (_matrix.Length < size) _matrix = new ushort[size];
        // Reused cells keep values from earlier calls; every caller must overwrite each cell it
        // reads.
        return _matrix.AsSpan(0, size);
    }

    /// <summary>Weights scratch: same growth + reuse pattern.</summary>
    public System.Span<ushort> GetWeights(int size)
    {
        if (_weights.Length < size) _weights = new ushort[size];
        return _weights.AsSpan(0, size);
    }
}
