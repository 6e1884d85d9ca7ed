/*
 * Strips every '*' and '|' marker from the input and records where each one sat in the stripped
 * text as a prefix boundary. It then asks the language's tokenizer whether those boundaries are
 * usable. A boundary set is accepted only when each boundary falls strictly inside the surface of
 * its own distinct token. Languages that use the CJK or Thai tokenizer reject any non-empty
 * boundary set.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text;
using RentaZo.NGTB.Tokenization;

namespace RentaZo.NGTB;

/// <summary>
/// 自定义前缀匹配（wildcard <c>*</c> / pipe <c>|</c>）的纯辅助方法。
/// </summary>
public static class CustomPrefixMatching
{
	public static bool IsCustomPrefixAvailable(string lang)
	{
		ITokenizer tokenizer = TokenizerFactory.GetTokenizer(lang);
		return tokenizer is not CjkTokenizer && tokenizer is not ThaiTokenizer;
	}

	public static bool TryParseWildcards(string? text, string lang, out string cleanText, out ImmutableArray<int> prefixBoundaries)
	{
		// Both outs are assigned before any early return, so a caller that gets false from the
		// language check sees empty values; after a failed validation cleanText still holds the
		// stripped text.
		cleanText = string.Empty;
		prefixBoundaries = ImmutableArray<int>.Empty;
		if (!IsCustomPrefixAvailable(lang))
		{
			return false;
		}

		StringBuilder clean = new(text?.Length ?? 0);
		ImmutableArray<int>.Builder boundaries = ImmutableArray.CreateBuilder<int>();
		string source = text ?? string.Empty;
		for (int i = 0; i < source.Length; i++)
		{
			char ch = source[i];
			if (ch == '*' || ch == '|')
			{
				// The boundary is an index into the stripped text, so "ab*cd" yields "abcd" with
				// boundary 2; back-to-back markers give the same index twice, which validation
				// then rejects as one token used twice.
				boundaries.Add(clean.Length);
			}
			else
			{
				clean.Append(ch);
			}
		}

		cleanText = clean.ToString();
		ImmutableArray<int> candidate = boundaries.ToImmutable();
		if (!ValidatePrefixBoundaries(cleanText, lang, candidate))
		{
			return false;
		}

		prefixBoundaries = candidate;
		return true;
	}

	/// <summary>
	/// 验证 marker 边界：每个边界必须严格落在 cleanText 上某个 token/surface 内部，且不能落在 surface 边界上；
	/// 同一个 token 不能挂多个边界。
	/// </summary>
	public static bool ValidatePrefixBoundaries(string? cleanText, string lang, IReadOnlyList<int>? prefixBoundaries)
	{
		// A null or empty list is valid for every language, including CJK and Thai.
		if (prefixBoundaries is null || prefixBoundaries.Count == 0)
		{
			return true;
		}
		if (!IsCustomPrefixAvailable(lang))
		{
			return false;
		}

		IReadOnlyList<Token> tokens = TokenizerFactory.GetTokenizer(lang).Tokenize(cleanText ?? string.Empty).Tokens;
		HashSet<int> usedTokenIndexes = new();
		foreach (int boundary in prefixBoundaries)
		{
			int countedTokenIndex = -1;
			for (int i = 0; i < tokens.Count; i++)
			{
				Token token = tokens[i];
				// Both comparisons are strict, so for a token at 0 with length 4 only boundaries
				// 1, 2 and 3 match; a boundary on either edge matches no token and fails.
				if (boundary > token.SurfaceStart && boundary < token.SurfaceStart + token.SurfaceLength)
				{
					countedTokenIndex = i;
					break;
				}
			}
			if (countedTokenIndex < 0 || !usedTokenIndexes.Add(countedTokenIndex))
			{
				return false;
			}
		}

		return true;
	}
}
