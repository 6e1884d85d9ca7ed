/*
 * Builds a sorted code-page list from the assembly's neutral-culture resource set named CodePages,
 * and rebuilds Encoding objects so Unicode encodings carry an explicit byte-order-mark setting.
 * Both GetEncoding overloads map UTF-32 LE/BE, UTF-8 and UTF-16 LE/BE to new instances whose BOM
 * flag comes from either the source's preamble or a caller flag, and fall back to a code-page
 * lookup for anything else.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Globalization;
using System.Collections;
using System.Reflection;
using System.Text;

using RentaZo.Common;

using RentaZo.DocConverterFramework.Sdk; // the framework's types this older class names are 148's (Sdk) now
namespace RentaZo.DocConverterFramework.Legacy.Older
{
	/// <summary>
	/// Provides helper methods for working with encodings
	/// </summary>
	public static class EncodingHelper
	{
        /// <summary>
        /// Generates a sorted codepage mapping from the localiztion files
        /// </summary>
        /// <param name="codePageNames"></param>
        /// <param name="codePageKeys"></param>
        public static void GenerateCodePages(out List<string> codePageNames, out List<string> codePageKeys)
        {
            // The names are crossed: insertCodePageSorted takes keys then values, so codePageVal
            // collects the sorted resource keys and codePageKey the matching values; codePageNames
            // therefore receives the keys.
            List<string> codePageVal = new List<string>();
            List<string> codePageKey = new List<string>();

            System.Resources.ResourceManager resMan = new System.Resources.ResourceManager("RentaZo.DocConverterFramework.CodePages", Assembly.GetExecutingAssembly());
            // The empty culture name gives the invariant culture; with tryParents set, the neutral
            // resources are used, and createIfNotExists loads them if needed.
            CultureInfo culture = new CultureInfo("");
            ResourceSet respSet = resMan.GetResourceSet(culture, true, true);

            IDictionaryEnumerator it = respSet.GetEnumerator();
            while (it.MoveNext())
            {
                insertCodePageSorted(it.Key as string, it.Value as string, codePageVal, codePageKey);
            }

            respSet.Close();

            codePageNames = codePageVal;
            codePageKeys = codePageKey;
        }


        /// <summary>
        /// Inserts a codepage-name and codepage-key to the sorted arrays
        /// </summary>
        /// <param name="key"></param>
        /// <param name="val"></param>
        /// <param name="codePageKeys"></param>
        /// <param name="codePageValues"></param>
        private static void insertCodePageSorted(string key, string val, List<string> codePageKeys, List<string> codePageValues)
        {
            // Insertion sort with culture-sensitive CompareTo: the key goes before the first
            // greater key, and equal keys land after existing ones, e.g. "b" into ["a","b","c"]
            // gives ["a","b","b","c"]. Both lists get the same index, keeping pairs aligned.
            if (codePageKeys.Count == 0)
            {
                codePageKeys.Add(key);
                codePageValues.Add(val);
                return;
            }

            int i;
            for (i = 0; i < codePageKeys.Count; i++)
            {
                if (codePageKeys[i].CompareTo(key) > 0)
                    break;
            }

            codePageKeys.Insert(i, key);
            codePageValues.Insert(i, val);
        }


        /// <summary>
        /// Retunrs an encoding object out of another encoding object
        /// </summary>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static Encoding GetEncoding(Encoding encoding)
        {
            // A null input returns null. The preamble length sets the BOM flag, e.g. Encoding.UTF8
            // has a three-byte preamble and maps to a UTF8Encoding that writes a BOM.
            if (encoding == null)
                return null;

            // Code pages 12000 and 12001 are UTF-32 little- and big-endian; matching is by
            // BodyName.
            if (encoding.BodyName == Encoding.GetEncoding(12000).BodyName)
            {
                return new UTF32Encoding(false, encoding.GetPreamble().Length != 0);
            }
            else if (encoding.BodyName == Encoding.GetEncoding(12001).BodyName)
            {
                return new UTF32Encoding(true, encoding.GetPreamble().Length != 0);
            }
            else if (encoding.BodyName == UTF8Encoding.UTF8.BodyName)
            {
                return new UTF8Encoding(encoding.GetPreamble().Length != 0);
            }
            else if (encoding.BodyName == UnicodeEncoding.Unicode.BodyName)
            {
                return new UnicodeEncoding(false, encoding.GetPreamble().Length != 0);
            }
            else if (encoding.BodyName == UnicodeEncoding.BigEndianUnicode.BodyName)
            {
                return new UnicodeEncoding(true, encoding.GetPreamble().Length != 0);
            }
            else
            {
                // Any other encoding is looked up again by its code page, giving the standard
                // instance for it rather than the input object.
                return Encoding.GetEncoding(encoding.CodePage);
            }
        }

        /// <summary>
        /// Returns an encoding object based on a codepage and bom information
        /// </summary>
        /// <param name="codePage"></param>
        /// <param name="hasBom"></param>
        /// <returns></returns>
        public static Encoding GetEncoding(int codePage, bool hasBom)
        {
            // Here hasBom decides the BOM, and it only matters for the five Unicode encodings; for
            // other code pages it is ignored.
            Encoding encoding = System.Text.Encoding.GetEncoding(codePage);
            if (encoding == null)
            {
                throw new System.Exception();
            }
            else
            {
                if (encoding.BodyName == Encoding.GetEncoding(12000).BodyName)
                {
                    return new UTF32Encoding(false, hasBom);
                }
                else if (encoding.BodyName == Encoding.GetEncoding(12001).BodyName)
                {
                    return new UTF32Encoding(true, hasBom);
                }
                else if (encoding.BodyName == UTF8Encoding.UTF8.BodyName)
                {
                    return new UTF8Encoding(hasBom);
                }
                else if (encoding.BodyName == UnicodeEncoding.Unicode.BodyName)
                {
                    return new UnicodeEncoding(false, hasBom);
                }
                else if (encoding.BodyName == UnicodeEncoding.BigEndianUnicode.BodyName)
                {
                    return new UnicodeEncoding(true, hasBom);
                }
                else
                {
                    return Encoding.GetEncoding(encoding.CodePage);
                }
            }
        }
	}
}
