/*
 * Immutable token span, given as a start and length in both the surface and the normalized text;
 * PrefixLength is -1 unless a caller passes a value.
 */
namespace RentaZo.NGTB.Tokenization;

public readonly struct Token
{
    public int SurfaceStart { get; }
    public int SurfaceLength { get; }
    public int NormStart { get; }
    public int NormLength { get; }
    public int PrefixLength { get; }

    public Token(int surfaceStart, int surfaceLength, int normStart, int normLength, int prefixLength = -1)
    {
        SurfaceStart = surfaceStart;
        SurfaceLength = surfaceLength;
        NormStart = normStart;
        NormLength = normLength;
        PrefixLength = prefixLength;
    }
}
