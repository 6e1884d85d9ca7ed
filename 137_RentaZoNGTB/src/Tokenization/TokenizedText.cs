/*
 * Holds the surface text, its normalized form and the token spans into both. The defaults are
 * empty, and the setters let tokenizers fill it through an object initializer.
 */
using System.Collections.Generic;

namespace RentaZo.NGTB.Tokenization;

public sealed class TokenizedText
{
    public string SurfaceText { get; set; } = "";
    public string NormalizedText { get; set; } = "";
    public IReadOnlyList<Token> Tokens { get; set; } = System.Array.Empty<Token>();

    public TokenizedText() { }

    public TokenizedText(string surfaceText, string normalizedText, IReadOnlyList<Token> tokens)
    {
        SurfaceText = surfaceText;
        NormalizedText = normalizedText;
        Tokens = tokens;
    }
}
