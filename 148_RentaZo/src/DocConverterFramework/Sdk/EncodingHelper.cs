/*
 * Loads the code-page list from an embedded resource and rebuilds encodings so that their
 * byte-order-mark setting is known. GenerateCodePages reads each resource entry and
 * insertion-sorts it by key into two parallel lists. Both GetEncoding overloads map UTF-8, UTF-16
 * and UTF-32 in either byte order to a new instance with an explicit BOM flag, and return any
 * other encoding by its code page.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Text;

namespace RentaZo.DocConverterFramework.Sdk
{

	public static class EncodingHelper
	{
		/// <summary>
		/// The first out list receives the resource keys and the second the matching values, kept
		/// at the same indexes.
		/// </summary>
		public static void GenerateCodePages(out List<string> codePageNames, out List<string> codePageKeys)
		{
			List<string> codePageKeysTemp = new List<string>();
			List<string> codePageValuesTemp = new List<string>();

			ResourceManager codePages = new ResourceManager("RentaZo.DocConverterFramework.Sdk.CodePages", Assembly.GetExecutingAssembly());
			// Uses the invariant culture, so the neutral resource set is read.
			CultureInfo cultInfo = new CultureInfo("");
			ResourceSet set = codePages.GetResourceSet(cultInfo, true, true);
			var enumerator = set.GetEnumerator();

			while (enumerator.MoveNext())
			{
				insertCodePageSorted(enumerator.Key as string, enumerator.Value as string, codePageKeysTemp, codePageValuesTemp);
			}

			set.Close();

			codePageNames = codePageKeysTemp;
			codePageKeys = codePageValuesTemp;
		}

		/// <summary>
		/// Inserts before the first key greater than the new one, so equal keys keep their arrival
		/// order; the empty case would give the same result through the loop.
		/// </summary>
		private static void insertCodePageSorted(string key, string val, List<string> codePageKeys, List<string> codePageValues)
		{
			if (codePageKeys.Count == 0)
			{
				codePageKeys.Add(key);
				codePageValues.Add(val);
				return;
			}
			int index = 0;
			for (; index < codePageKeys.Count; ++index)
				if (codePageKeys[index].CompareTo(key) > 0) break;
			codePageKeys.Insert(index, key);
			codePageValues.Insert(index, val);
		}

		/// <summary>
		/// Returns null for null input. Encodings are matched by BodyName, so UTF-8 with or without
		/// a preamble is recognised; the BOM flag comes from whether the given encoding has a
		/// preamble.
		/// </summary>
		public static Encoding GetEncoding(Encoding encoding)
		{
			if (encoding != null)
			{
				if (encoding.BodyName == Encoding.GetEncoding(12000).BodyName)
				{
					return new UTF32Encoding(false, encoding.GetPreamble().Length > 0);
				}
				if (encoding.BodyName == Encoding.GetEncoding(12001).BodyName)
				{
					return new UTF32Encoding(true, encoding.GetPreamble().Length > 0);
				}
				if (encoding.BodyName == Encoding.UTF8.BodyName)
				{
					return new UTF8Encoding(encoding.GetPreamble().Length > 0);
				}
				if (encoding.BodyName == Encoding.Unicode.BodyName)
				{
					return new UnicodeEncoding(false, encoding.GetPreamble().Length > 0);
				}
				if (encoding.BodyName == Encoding.BigEndianUnicode.BodyName)
				{
					return new UnicodeEncoding(true, encoding.GetPreamble().Length > 0);
				}

				return Encoding.GetEncoding(encoding.CodePage);
			}

			return null;
		}

		/// <summary>
		/// Same mapping as the other overload, except the BOM flag comes from hasBom; for encodings
		/// other than UTF-8, UTF-16 and UTF-32 the flag is ignored.
		/// </summary>
		public static Encoding GetEncoding(int codePage, bool hasBom)
		{
			Encoding encoding = Encoding.GetEncoding(codePage);

			if (encoding != null)
			{
				if (encoding.BodyName == Encoding.GetEncoding(12000).BodyName)
				{
					return new UTF32Encoding(false, hasBom);
				}
				if (encoding.BodyName == Encoding.GetEncoding(12001).BodyName)
				{
					return new UTF32Encoding(true, hasBom);
				}
				if (encoding.BodyName == Encoding.UTF8.BodyName)
				{
					return new UTF8Encoding(hasBom);
				}
				if (encoding.BodyName == Encoding.Unicode.BodyName)
				{
					return new UnicodeEncoding(false, hasBom);
				}
				if (encoding.BodyName == Encoding.BigEndianUnicode.BodyName)
				{
					return new UnicodeEncoding(true, hasBom);
				}

				return Encoding.GetEncoding(encoding.CodePage);
			}

			throw new System.Exception();
		}
	}
}
