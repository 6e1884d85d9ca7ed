/*
 * Rewrites the font-family names in an HTML file in place, replacing each name with the one a
 * SubstitutionFontNameProvider returns. DoFontSubstitution streams the file token by token through
 * RentaZoXmlReader into a temporary file. Only the contents of style elements, and open tags that
 * carry a style attribute, go through changeFontInString; every other token is copied unchanged.
 * changeFontInString finds each "font-family:" and hands the text after it to doFontReplace.
 * doFontReplace walks the name list up to its ';', or splits it on commas when there is no ';'.
 * The temporary file is then copied over the target.
 */
using RentaZo.Common;
using System.IO;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk.FontSubstitution;
using System.Text.RegularExpressions;
using System.Linq;
using System.Text;
using System;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;
using System.IO.Abstractions;

namespace RentaZo.DocConverters.HTML {
    /// <summary>
    /// HTMLFontSubstitutionHelper.
    /// Do the font substitution.
    /// </summary>
    public class HTMLFontSubstitutionHelper {

        /// <summary>
        /// Assigned to the reader created in each DoFontSubstitution call; since it is a mutable
        /// static array, changing its contents affects every later call.
        /// </summary>
        internal static char[] ScriptMarkerCharacters = new char[] { '?', '%' };
                
        /// <summary>
        /// Do the font substitution in the translated content.
        /// </summary>
        /// <param name="encoding"></param>
        /// <param name="targetPath"></param>
        /// <param name="fontSubstitutionData"></param>
        /// <param name="languagePair"></param>
        public static void DoFontSubstitution(Encoding encoding, string targetPath, FontSubstitutionData fontSubstitutionData, LanguagePair languagePair) {
            var fileSystem = DocConverterFileSystem.Default;
            // With no substitution data there is nothing to replace, so the target file is left
            // untouched.
            if (fontSubstitutionData.IsEmpty) {
                return;
            }
            SubstitutionFontNameProvider substFontNameProvider;
            var fontSubstCommon = new FontSubstitutionCommon();
            // The provider returned here supplies every replacement name for the whole file; if
            // the check fails, the file is not rewritten.
            if (fontSubstCommon.ShouldFontSubstitutionBeDone(fontSubstitutionData, languagePair, out substFontNameProvider)) {
                // create a temp file to write the result (since the original cannot be read and written at the same time)
                string tmpOut;
                // The temp file exists only inside this using block, so the copy back at the end
                // must stay inside it.
                using (TempPathHelper.GetTempFileForScope(out tmpOut)) {
                    StreamWriter tw = new StreamWriter(fileSystem.File.Create(tmpOut));
                    var reader = new RentaZoXmlReader(new StreamReader(fileSystem.File.OpenRead(targetPath), encoding));
                    reader.ScriptMarkerCharacters = ScriptMarkerCharacters;
                    reader.TreatScriptTagsAsHtml = true;
                    // EOF is tested before each Read, and each token read is written exactly once,
                    // either as its FullValue or after rewriting.
                    while (!reader.EOF) {
                        reader.Read();
                        if (reader.State == RentaZoXmlReaderStates.stag) {
                            if (reader.Tag.Type == RentaZoXmlITagType.Open) {
                                // The name check is case-sensitive, so only a lowercase style
                                // element is handled. Its start tag is written as is, then the
                                // next token, the element's CSS text, is read and rewritten.
                                if (reader.Tag.Name == "style") {
                                    tw.Write(reader.FullValue);
                                    reader.Read();
                                    tw.Write(changeFontInString(reader.FullValue, substFontNameProvider));
                                }
                                else if (reader.Tag.Attributes.Length > 0) {
                                    bool isStyle = false;
                                    // The whole tag text, not just the style attribute value, goes
                                    // through changeFontInString, so any font-family inside the
                                    // tag is rewritten; isStyle keeps the tag from being written a
                                    // second time.
                                    if (reader.Tag.Attributes.Any(x => x.Name == "style")) {
                                        tw.Write(changeFontInString(reader.FullValue, substFontNameProvider));
                                        isStyle = true;
                                    }
                                    if (!isStyle) {
                                        tw.Write(reader.FullValue);
                                    }
                                }
                                else {
                                    tw.Write(reader.FullValue);
                                }
                            }
                            else {
                                tw.Write(reader.FullValue);
                            }
                        }
                        else {
                            tw.Write(reader.FullValue);
                        }
                    }
                    // Both streams are closed before the copy, so the temp file's content is
                    // flushed and the target is no longer held open for reading; the copy keeps
                    // the target's original write time.
                    reader.Close();
                    tw.Close();

                    IOHelper.CopyFileWithoutReadonlyFlagKeepOriginalWriteTime(tmpOut, targetPath);
                }
            }
        }

        /// <summary>
        /// Changes the font in string.
        /// </summary>
        /// <param name="originalString">The original string.</param>
        /// <param name="font">The font.</param>
        /// <returns></returns>
        private static string changeFontInString(string originalString, SubstitutionFontNameProvider font) {
            // Text before the first font-family is copied as is. The rest is split on font-family,
            // and each piece gets the keyword back, then its leading whitespace, and then, only if
            // a ':' follows, its names go through doFontReplace. Example: "a{font-family: Arial;
            // color:red}" gives "a{" + "font-family" + ":" + " " + doFontReplace("Arial;
            // color:red}").
            var sb = new StringBuilder();
            if (originalString.Contains("font-family")) {
                int firstSameIndex = originalString.IndexOf("font-family");
                sb.Append(originalString.Substring(0, firstSameIndex));
                originalString = originalString.Substring(firstSameIndex + "font-family".Length);
                var parts = originalString.Split(new[] { "font-family" }, StringSplitOptions.None);
                for (int i = 0; i < parts.Length; i++) {
                    sb.Append("font-family");
                    copyDeleteConsecutiveWhiteSpaces(ref parts[i], sb);
                    // A piece that does not start with ':' after its whitespace is copied
                    // unchanged.
                    if (parts[i].StartsWith(":")) {
                        sb.Append(":");
                        parts[i] = parts[i].Substring(1);
                        copyDeleteConsecutiveWhiteSpaces(ref parts[i], sb);
                        sb.Append(doFontReplace(parts[i], font));
                    }
                    else {
                        sb.Append(parts[i]);
                    }
                }
            }
            else {
                sb.Append(originalString);
            }
            return sb.ToString();
        }

        // move forward while there are whitespaces, and copy them to the output
        private static void copyDeleteConsecutiveWhiteSpaces(ref string from, StringBuilder to) {
            // With no leading whitespace the match Value is empty, so nothing is appended or
            // removed.
            string whitespaces = Regex.Match(from, "^(\\s+)").Value;
            to.Append(whitespaces);
            from = from.Remove(0, whitespaces.Length);
        }

        /// <summary>
        /// Does the font replace.
        /// </summary>
        /// <param name="originalString">The original string.</param>
        /// <param name="toFont">To font.</param>
        /// <returns></returns>
        private static string doFontReplace(string originalString, SubstitutionFontNameProvider toFont) {
            string rawFont = "";
            var sb = new StringBuilder();
            // "&quot;" is removed only for this test, because the entity itself ends in ';'. A ';'
            // left after that means the font list is terminated inside this part. The loop
            // consumes names until it reaches that ';'. The ';' and everything after it stay in
            // originalString and are appended at the end.
            if (originalString.Replace("&quot;", "").Contains(";")) {
                // Example: "'Arial', Helvetica; color:red" writes the provider name for Arial
                // without the quotes, then ", ", then the name for Helvetica, and leaves ";
                // color:red" in originalString for the final append.
                while (!originalString.StartsWith(";")) {
                    if (originalString.StartsWith("\"")) {
                        originalString = originalString.Substring(1);
                        rawFont = originalString.Substring(0, originalString.IndexOf("\""));
                        sb.Append(toFont.GetSubstitutionFontName(rawFont));
                        // Whitespace after the closing quote is dropped by TrimStart, not copied
                        // to the output.
                        originalString = originalString.Substring(originalString.IndexOf("\"") + 1).TrimStart();
                    }
                    else if (originalString.StartsWith("&quot;")) {
                        originalString = originalString.Substring("&quot;".Length);
                        rawFont = originalString.Substring(0, originalString.IndexOf("&quot;"));
                        sb.Append(toFont.GetSubstitutionFontName(rawFont));
                        originalString = originalString.Substring(originalString.IndexOf("&quot;") + "&quot;".Length).TrimStart();
                    }
                    else if (originalString.StartsWith("'")) {
                        originalString = originalString.Substring(1);
                        rawFont = originalString.Substring(0, originalString.IndexOf("'"));
                        sb.Append(toFont.GetSubstitutionFontName(rawFont));
                        originalString = originalString.Substring(originalString.IndexOf("'") + 1).TrimStart();
                    }
                    else if (originalString.StartsWith(",")) {
                        // The free transformer concats strings with font family tags:
                        // font-family: 'Arial', 'Helvetica'
                        // so there comes a ", " separator char string between strings in the original html. But there is no quote between strings.
                        sb.Append(",");
                        originalString = originalString.Substring(1);
                        copyDeleteConsecutiveWhiteSpaces(ref originalString, sb);
                    }
                    else {
                        // An unquoted name ends at whichever comes first, ',' or ';'. Trailing
                        // spaces are trimmed from the name, but only rawFont.Length characters are
                        // removed, so copyDeleteConsecutiveWhiteSpaces copies those spaces back.
                        if (originalString.Contains(",") && originalString.IndexOf(",") < originalString.IndexOf(";"))
                            rawFont = originalString.Substring(0, originalString.IndexOf(",")).TrimEnd();
                        else
                            rawFont = originalString.Substring(0, originalString.IndexOf(";")).TrimEnd();
                        sb.Append(toFont.GetSubstitutionFontName(rawFont));
                        originalString = originalString.Substring(rawFont.Length);
                        copyDeleteConsecutiveWhiteSpaces(ref originalString, sb);
                    }
                }
            }
            else {
                // With no ';' the list runs to the end of the string, for example an inline style
                // attribute that closes the tag. Each part before the last keeps its surrounding
                // whitespace around the substituted name and gets back the comma that Split
                // removed.
                string[] parts = originalString.Split(new[] { ',' });
                for (int i = 0; i < parts.Length; i++) {
                    // The last part carries whatever closes the list. Example: for Arial"> the
                    // text ends with "> so rawFont is "Arial", the provider name is written, and
                    // "> stays in originalString for the final append. A '}' ends a CSS block the
                    // same way, and trailing whitespace is the third recognised ending.
                    if (i == parts.Length - 1) {
                        if (parts[i].TrimEnd().EndsWith("\">")) {
                            rawFont = parts[i].Substring(0, parts[i].IndexOf("\">")).TrimEnd();
                            sb.Append(toFont.GetSubstitutionFontName(cleanFontFromUnwantedCharacters(rawFont)));
                            parts[i] = parts[i].Substring(rawFont.Length);
                            originalString = parts[i];
                        }
                        else if (parts[i].TrimEnd().EndsWith("}")) {
                            rawFont = parts[i].Substring(0, parts[i].IndexOf("}")).TrimEnd();
                            sb.Append(toFont.GetSubstitutionFontName(cleanFontFromUnwantedCharacters(rawFont)));
                            parts[i] = parts[i].Substring(rawFont.Length);
                            originalString = parts[i];
                        }
                        else if (Regex.IsMatch(parts[i], @"\s+$")) {
                            rawFont = parts[i].TrimEnd();
                            sb.Append(toFont.GetSubstitutionFontName(cleanFontFromUnwantedCharacters(rawFont)));
                            parts[i] = parts[i].Substring(rawFont.Length);
                            originalString = parts[i];
                        }
                    }
                    else {
                        copyDeleteConsecutiveWhiteSpaces(ref parts[i], sb);
                        rawFont = parts[i].TrimEnd();
                        sb.Append(toFont.GetSubstitutionFontName(cleanFontFromUnwantedCharacters(rawFont)));
                        sb.Append(parts[i].Substring(rawFont.Length));
                        sb.Append(",");
                    }
                }
            }
            // The text left in originalString, meaning the ';' remainder or the closing characters
            // of the last part, is appended after the substituted names.
            sb.Append(originalString);
            return sb.ToString();
        }

        /// <summary>
        /// Cleans the font from unwanted characters.
        /// </summary>
        /// <param name="rawFont">The raw font.</param>
        /// <returns></returns>
        private static string cleanFontFromUnwantedCharacters(string rawFont) {
            // Double quotes, single quotes and "&quot;" are all removed, so the provider always
            // receives a bare name.
            rawFont = rawFont.Replace("&quot;", "").Replace("'", "").Replace("\"", "");
            return rawFont;
        }
    }
}
