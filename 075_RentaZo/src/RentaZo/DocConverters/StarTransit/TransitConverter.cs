/*
 * Converts a bilingual package (a zip with a PRJ project file, FFD format definitions and one
 * segment file per language) to and from the framework's translatable sections. Import opens the
 * zip named in the path and reads the PRJ and FFD entries. It picks and parses the source and
 * target language files of the named document and turns markup and translatable attribute values
 * into inline tags and extra segments. It writes a doc.mrd skeleton and an origdata.bin of the
 * segment pairs, then builds sections and a tag definition. Export reloads the skeleton and
 * original data, rebuilds segments from the edited sections and writes them back into the language
 * file with refreshed status entries, inside a new or rebuilt package zip. The fields hold per-run
 * state that the helpers read, and every export runs under one static lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ICSharpCode.SharpZipLib.Zip;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;

namespace RentaZo.DocConverters.StarTransit
{
    /// <summary>
    /// Paragraph-based converter: ImportDocument and ExportDocument are the two entry points, and
    /// every private method below is a step of one of them, reading and writing the instance fields
    /// as shared state.
    /// </summary>
    public class TransitConverter : ParagraphBasedConverterBase
    {
        /// <summary>
        /// Constant twin of the IsBilingual override, which returns the same literal.
        /// </summary>
        public const bool IsBilingualConst = true;

        /// <summary>
        /// Constant twin of ExtensionDescriptionRaw, which returns the same literal.
        /// </summary>
        public const string ExtensionDescriptionConst = "Transit PXF packages (*.pxf;*.ppf)";

        /// <summary>
        /// Name passed to the language file constructors. Import derives it from the document's
        /// inner path with separators turned into '-', or uses "Translation Extract" for an
        /// extract; export copies docExportInfo.DocumentName.
        /// </summary>
        private string documentName;

        /// <summary>
        /// Taken from the import options or export info at the start of each run; the helpers
        /// report progress, warnings and cancellation through it.
        /// </summary>
        private IProgressContext progressListener;

        /// <summary>
        /// Segment file of the source language, created in ImportDocument as the PXF or the XML
        /// flavour depending on transitNXT.
        /// </summary>
        private ITransitLanguageFile sourceLanguageFile;

        /// <summary>
        /// Segment file of the target language; stays null when the package has no entry for the
        /// target extension, and the import loop then runs monolingually.
        /// </summary>
        private ITransitLanguageFile targetLanguageFile;

        /// <summary>
        /// Parsed form of every .ffd entry of the package; only the one whose FileVersion GUID
        /// equals the language file's FileFormatGuid is fed to processFFDContent. Each import or
        /// export adds to the list.
        /// </summary>
        private List<TransitConfigFile> ffdConfigFiles = new List<TransitConfigFile>();

        /// <summary>
        /// True once a GUID-matching FFD has been processed; processSegmentForImport matches markup
        /// into tags only when this is set.
        /// </summary>
        private bool hasValidFFD;

        /// <summary>
        /// PRJ Files item whose seventh part equals the document's inner path, found during import
        /// for ordinary documents.
        /// </summary>
        private TransitConfigFile.PRJFileItem importedFilePRJEntry;

        /// <summary>
        /// Ordered markup definitions built by processFFDContent; order matters because an
        /// "InlineXEdit" item can only attach its attribute patterns to an "InlineX" entry already
        /// in the list.
        /// </summary>
        private List<TransitMarkup> markupRegexes;

        /// <summary>
        /// Maps an escaped character text from the FFD (trailing digits and spaces stripped) to the
        /// character it stands for; decoded on import, encoded again on export.
        /// </summary>
        private Dictionary<string, char> markupCharReplaces = new Dictionary<string, char>();

        /// <summary>
        /// Built in processFFDContent; matches named entities, which markup matching and encoding
        /// leave alone. Null until a definition has been processed, which the encoder checks.
        /// </summary>
        private Regex markupCharNonUnicode;

        /// <summary>
        /// Matches a string made only of whitespace, at least one character; an empty string does
        /// not match, so callers test for emptiness separately.
        /// </summary>
        private Regex onlyWSSegmentRegex = new Regex("^\\s+$");

        /// <summary>
        /// The CRLF alternative comes first, so "\r\n" becomes one match and one tag instead of
        /// two; lone LF, CR and tab match on their own.
        /// </summary>
        private Regex newLineRegex = new Regex("\r\n|\n|\r|\t");

        /// <summary>
        /// True for the .ppf/.tpf package flavour: language files are then parsed as XML, no FFD
        /// markup matching or character coding is done, and WS tags are turned into whitespace.
        /// </summary>
        private bool transitNXT;

        /// <summary>
        /// These six strings are appended at the starts and ends of bold, italic and underline runs
        /// in processSegmentPairForExport; while they are empty, formatting adds no text to the
        /// exported segment.
        /// </summary>
        private string cfBoldExportBeginMarkup = "";

        private string cfBoldExportEndMarkup = "";

        private string cfItalicExportBeginMarkup = "";

        private string cfItalicExportEndMarkup = "";

        private string cfUnderlineExportBeginMarkup = "";

        private string cfUnderlineExportEndMarkup = "";

        /// <summary>
        /// Numeric character reference with two to six decimal digits, such as "&amp;#160;"; the
        /// hex form "&amp;#xA0;" does not match. The pattern is not anchored, so
        /// tryResolveEntityReferenceAsITag also checks the first and last character.
        /// </summary>
        private static readonly Regex xmlEntityRefRegex = new Regex("&#[0-9]{2,6};", RegexOptions.IgnoreCase);

        /// <summary>
        /// Static, so exports through any instance of this converter run one at a time.
        /// </summary>
        private static readonly object syncRootExport = new object();

        /// <summary>
        /// Attribute names such as "tag", "val" or "val3"; at import these get a "t" or "n" prefix
        /// by translatability.
        /// </summary>
        private static Regex TagValAttRegexImport = new Regex("^(tag|val)[0-9]*$");

        /// <summary>
        /// Prefixed names produced at import; export drops the first letter, so "tval2" becomes
        /// "val2" and "ntag" becomes "tag" again.
        /// </summary>
        private static Regex TagValAttRegexExport = new Regex("^(ttag|tval|ntag|nval)[0-9]*$");

        /// <summary>
        /// Returns the same value as IsBilingualConst.
        /// </summary>
        public override bool IsBilingual => true;

        /// <summary>
        /// Returns the same text as ExtensionDescriptionConst.
        /// </summary>
        public override string ExtensionDescriptionRaw => "Transit PXF packages (*.pxf;*.ppf)";

        /// <summary>
        /// Fills markupRegexes and markupCharReplaces from one FFD. A null definition leaves both
        /// empty; a definition without a FileVersion section or its GUID throws. Character
        /// replacements come from UnicodeCharTags, markup patterns from Tags and then FontTags.
        /// </summary>
        private void processFFDContent(TransitConfigFile ffdContent)
        {
            // Both collections are replaced before the null check, so an earlier definition never
            // leaks into this run.
            markupRegexes = new List<TransitMarkup>();
            markupCharReplaces = new Dictionary<string, char>();
            if (ffdContent == null)
            {
                return;
            }
            if (!ffdContent.HasSection("FileVersion"))
            {
                throw new TransitInvalidFileException("The file format definition file is invalid. Cannot find mandatory '[FileVersion]' section.");
            }
            if (!ffdContent["FileVersion"].HasItemWithNotNullValue("GUID"))
            {
                throw new TransitInvalidFileException("The file format definition file is invalid. Cannot find mandatory GUID item in '[FileVersion]' section.");
            }
            // Each item's name is the hex code of the character and its value is the text that
            // stands for it. Example: name "41", value "&xa; 2" gives the key "&xa;" mapped to
            // 'A'.
            if (ffdContent.HasSection("UnicodeCharTags"))
            {
                foreach (TransitConfigFile.ConfigItem item in ffdContent["UnicodeCharTags"].Items)
                {
                    if (!string.IsNullOrEmpty(item.Value) && !string.IsNullOrEmpty(item.Name))
                    {
                        string text = item.Value;
                        // Strips trailing digits and spaces from the value, the part after the
                        // replacement text.
                        while (char.IsDigit(text[text.Length - 1]) || text[text.Length - 1] == ' ')
                        {
                            text = text.Substring(0, text.Length - 1);
                        }
                        // The name is parsed as hex; a second item with the same stripped text
                        // makes Dictionary.Add throw.
                        char value = (char)int.Parse(item.Name, System.Globalization.NumberStyles.HexNumber);
                        markupCharReplaces.Add(text, value);
                    }
                }
            }
            // Items ending in Name, View, Attr or WordBreak are skipped. Global, Unknown, Char*,
            // Paragraph* and Inline* items not ending in Edit become markup patterns; an
            // Inline*Edit item adds attribute patterns to its Inline* entry.
            if (ffdContent.HasSection("Tags"))
            {
                foreach (TransitConfigFile.ConfigItem item2 in ffdContent["Tags"].Items)
                {
                    if (!string.IsNullOrEmpty(item2.Value) && !string.IsNullOrEmpty(item2.Name) && !item2.Name.EndsWith("Name") && !item2.Name.EndsWith("View") && !item2.Name.EndsWith("Attr") && !item2.Name.EndsWith("WordBreak"))
                    {
                        if (item2.Name.Equals("Global") || item2.Name.Equals("Unknown") || item2.Name.StartsWith("Char") || (item2.Name.StartsWith("Inline") && !item2.Name.EndsWith("Edit")) || item2.Name.StartsWith("Paragraph"))
                        {
                            Regex regex = createRegexFromTransitMarkupPattern(item2.Value.TrimEnd());
                            if (regex != null)
                            {
                                TransitMarkup item = new TransitMarkup(item2.Name, regex);
                                markupRegexes.Add(item);
                            }
                        }
                        else if (item2.Name.StartsWith("Inline") && item2.Name.EndsWith("Edit"))
                        {
                            // The Edit item belongs to the markup named like itself without the
                            // four letters "Edit", and only to one already added earlier in the
                            // section.
                            foreach (TransitMarkup markupRegex in markupRegexes)
                            {
                                if (!(markupRegex.MarkupName == item2.Name.Substring(0, item2.Name.Length - 4)))
                                {
                                    continue;
                                }
                                // Space-separated tokens are folded into at most three, the third
                                // holding everything from index 2 on. Example: "1 a b c d" gives
                                // ["1", "a", "b c d"].
                                string[] array = item2.Value.TrimEnd().Split(' ');
                                while (array.Length > 3)
                                {
                                    string text2 = "";
                                    for (int i = 2; i < array.Length; i++)
                                    {
                                        text2 = text2 + array[i] + ((i != array.Length - 1) ? " " : "");
                                    }
                                    array = new string[3] { array[0], array[1], text2 };
                                }
                                // A leading digit is an option prefix that
                                // createRegexFromTransitMarkupPattern reads, so it is kept in
                                // front of both the start and the end pattern; without it, token 0
                                // is the start and token 1 the end.
                                bool flag = char.IsDigit(item2.Value[0]);
                                markupRegex.TranslatableAttrMatch = createRegexFromTransitMarkupPattern(flag ? (array[0] + " " + array[1]) : array[0]);
                                // An explicit end pattern is set only for exactly two tokens
                                // without prefix or three with one; otherwise the attribute ends
                                // where the start pattern's match ends.
                                if ((flag || array.Length != 2) && (!flag || array.Length != 3))
                                {
                                    break;
                                }
                                markupRegex.TranslatableAttrMatchExplicitEnd = createRegexFromTransitMarkupPattern(flag ? (array[0] + " " + array[2]) : array[1]);
                                break;
                            }
                        }
                    }
                }
            }
            // Named entities such as "&amp;" match this and are treated as plain text, never as
            // markup or as a character to replace.
            markupCharNonUnicode = new Regex("&[a-z]{2,10};", RegexOptions.IgnoreCase);
            // The named-entity pattern is set before this return, so it exists whether or not
            // FontTags is present.
            if (!ffdContent.HasSection("FontTags"))
            {
                return;
            }
            // Font markup items are appended after the Tags entries, each under its item name,
            // whenever their pattern compiles.
            foreach (TransitConfigFile.ConfigItem item3 in ffdContent["FontTags"].Items)
            {
                if (!string.IsNullOrEmpty(item3.Value) && !string.IsNullOrEmpty(item3.Name))
                {
                    Regex regex2 = createRegexFromTransitMarkupPattern(item3.Value);
                    if (regex2 != null)
                    {
                        markupRegexes.Add(new TransitMarkup(item3.Name, regex2));
                    }
                }
            }
        }

        /// <summary>
        /// Turns an FFD markup pattern into a .NET regex, or null for an empty or all-digit
        /// pattern. A leading '1' makes the regex case-sensitive without Multiline; any other start
        /// gives Multiline and IgnoreCase. The replacements below run in a fixed order that the
        /// placeholders depend on.
        /// </summary>
        private Regex createRegexFromTransitMarkupPattern(string pattern)
        {
            if (string.IsNullOrEmpty(pattern))
            {
                return null;
            }
            // Only the first character is checked: "1<b>" is case-sensitive, while "0<b>" and
            // "<b>" are not.
            bool num = pattern[0] == '1';
            // Leading option digits and spaces are dropped; a pattern consisting of nothing else
            // returns null.
            while (pattern[0] == ' ' || char.IsDigit(pattern[0]))
            {
                if (pattern.Length == 1)
                    return null;
                pattern = pattern.Substring(1);
            }
            // "\o" marks the end of the text and becomes \z.
            pattern = pattern.Replace("\\o", "\\z");
            // "^" marks the start of the text. Negated classes are written "[!" here and converted
            // only afterwards, so they are not hit by this replacement.
            pattern = pattern.Replace("^", "\\A");
            // An escaped "\&" is a literal ampersand and a bare "&" is a wildcard, so the escaped
            // form is parked behind a placeholder while the bare ones are replaced. Example:
            // "a&b\&c" becomes "a.*b&c".
            pattern = pattern.Replace("\\&", "MQ%TRDummyPlaceholderForAmp");
            pattern = pattern.Replace("&", ".*");
            pattern = pattern.Replace("MQ%TRDummyPlaceholderForAmp", "&");
            int num2;
            // "(!" is a negative lookahead and becomes "(?!".
            while ((num2 = pattern.IndexOf("(!")) != -1)
            {
                pattern = pattern.Remove(num2, 2);
                pattern = pattern.Insert(num2, "(?!");
            }
            // "[!" is a negated character class and becomes "[^".
            pattern = pattern.Replace("[!", "[^");
            // Bare stars become lazy, so "<b*>" becomes "<b*?>". The ".*" made from "&" above
            // turns lazy too: "a&b" ends as "a.*?b". Escaped "\*" stays literal via its
            // placeholder.
            pattern = pattern.Replace("\\*", "MQ%TRDummyPlaceholderForBackSlashStar");
            pattern = pattern.Replace("*", "*?");
            pattern = pattern.Replace("MQ%TRDummyPlaceholderForBackSlashStar", "\\*");
            // "\<" and "\_" are unescaped so the plain characters reach the regex.
            pattern = pattern.Replace("\\<", "<");
            pattern = pattern.Replace("\\_", "_");
            // A pattern that is only a double quote matches a quote followed by a space and
            // letters, by '>' or by "/>", which is where an attribute value closes.
            if (pattern == "\"")
            {
                pattern = "\"(?=\\s\\p{L}+|>|\\s*/>)";
            }
            // If the regex does not compile, the catch cuts the pattern at the first ')' with no
            // matching '(' and retries with IgnoreCase only. Example: "a)b(" is cut to "a".
            // Without such a point, or if the retry fails too, it throws with the uncut pattern.
            try
            {
                return new Regex(pattern, num ? RegexOptions.None : (RegexOptions.Multiline | RegexOptions.IgnoreCase));
            }
            catch (ArgumentException ex)
            {
                // Keeps the pattern as it stood before cutting, for the error message.
                string text = pattern;
                int num3 = 0;
                for (int i = 0; i < pattern.Length; i++)
                {
                    if (pattern[i] == '(')
                    {
                        num3++;
                    }
                    else if (pattern[i] == ')')
                    {
                        num3--;
                    }
                    if (num3 >= 0)
                    {
                        continue;
                    }
                    pattern = pattern.Substring(0, i);
                    try
                    {
                        return new Regex(pattern, num ? RegexOptions.None : RegexOptions.IgnoreCase);
                    }
                    catch (ArgumentException)
                    {
                        throw new ApplicationException(string.Format("Markup definition '{0}' in the Transit package seems to be invalid.", text), ex);
                    }
                }
                throw new ApplicationException(string.Format("Markup definition '{0}' in the Transit package seems to be invalid.", text), ex);
            }
        }

        /// <summary>
        /// The file path is the package path followed by a separator and the document's inner path,
        /// such as "job.pxf\docs\a.txt". A path ending in the package extension is rejected. A read
        /// phase opens the zip and parses the language files; a second phase builds the segment
        /// collections and writes the skeleton and original data.
        /// </summary>
        public override ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions importOptions, ParagraphBasedConverterConfigBase converterConfiguration)
        {
            if (importOptions.FilePath.EndsWith(".pxf", StringComparison.OrdinalIgnoreCase) || importOptions.FilePath.EndsWith(".ppf", StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("The filePath must contain the name of the document in the Transit package.");
            }
            // ZipStrings is a static class of SharpZipLib, so entry names in this process are
            // decoded with the system's default code page from here on.
            ZipStrings.CodePage = Encoding.Default.CodePage;
            ZipFile zipFile = null;
            TransitConverterConfig transitConverterConfig = converterConfiguration as TransitConverterConfig;
            progressListener = importOptions.ProgressListener;
            try
            {
                // The mode is chosen from the path: no ".pxf" anywhere means a .ppf package.
                transitNXT = importOptions.FilePath.IndexOf(".pxf", StringComparison.OrdinalIgnoreCase) == -1;
                // The package path runs to the end of the extension (+4) and the inner path starts
                // after the separator (+5). Example: "C:\p\job.pxf\docs\a.txt" gives
                // "C:\p\job.pxf" and "docs\a.txt".
                string path = importOptions.FilePath.Substring(0, importOptions.FilePath.LastIndexOf(transitNXT ? ".ppf" : ".pxf", StringComparison.OrdinalIgnoreCase) + 4);
                string text = importOptions.FilePath.Substring(importOptions.FilePath.LastIndexOf(transitNXT ? ".ppf" : ".pxf", StringComparison.OrdinalIgnoreCase) + 5);
                ZipEntry zipEntry = null;
                List<ZipEntry> list = null;
                ZipEntry zipEntry2 = null;
                ZipEntry zipEntry3 = null;
                using (FileSystemStream fileSystemStream = base.FileSystem.File.OpenRead(path))
                {
                    zipFile = new ZipFile(fileSystemStream);
                    // A PRJ entry is required; FFD entries are optional.
                    if (!getFfdAndPrjZipEntriesFromZip(zipFile, out list, out zipEntry))
                    {
                        throw new TransitInvalidFileException("The Transit package is invalid, cannot find PRJ file.");
                    }
                    if (progressListener.IsCancelled)
                    {
                        return null;
                    }
                    // FFDs are parsed now but applied only later, once the source language file
                    // has given its format GUID.
                    if (list != null && list.Count > 0)
                    {
                        foreach (ZipEntry item in list)
                        {
                            ffdConfigFiles.Add(new TransitConfigFile(zipFile.GetInputStream(item), false));
                        }
                    }
                    // true marks this as the PRJ; the FFDs above were read with false.
                    TransitConfigFile transitConfigFile = new TransitConfigFile(zipFile.GetInputStream(zipEntry), true);
                    // Packages marked with FilesForTransit2x = "1" in the Compatibility section
                    // are refused.
                    if (transitConfigFile.HasSection("Compatibility") && transitConfigFile["Compatibility"].HasItemWithNotNullValue("FilesForTransit2x") && transitConfigFile["Compatibility"]["FilesForTransit2x"].Value == "1")
                    {
                        throw new ApplicationException("This Transit package cannot be imported, because it was created in Transit 2.7 compatibility mode.");
                    }
                    string text2 = "";
                    string text3 = "";
                    string text4 = "";
                    string text5 = "";
                    // Source and Destination are the language-file extensions for .pxf packages
                    // and are mandatory there. SourceLanguage and TargetLanguage are mapped to the
                    // extensions of the .ppf flavour.
                    if (transitConfigFile.HasSection("Languages"))
                    {
                        TransitConfigFile.ConfigSection configSection = transitConfigFile["Languages"];
                        if (configSection.HasItemWithNotNullValue("Source") && configSection.HasItemWithNotNullValue("Destination"))
                        {
                            text2 = configSection["Source"].Value;
                            text3 = configSection["Destination"].Value;
                        }
                        else if (!transitNXT)
                        {
                            throw new TransitInvalidFileException("PRJ file is invalid, does not contain mandatory item in '[Languages]' section.");
                        }
                        text4 = TransitPackageLanguageExtensionHelper.MapTransitSpecificCultureIdToNxtLanguageFileExtension(configSection["SourceLanguage"].Value);
                        text5 = TransitPackageLanguageExtensionHelper.MapTransitSpecificCultureIdToNxtLanguageFileExtension(configSection["TargetLanguage"].Value);
                    }
                    else
                    {
                        throw new TransitInvalidFileException("PRJ fie is invalid, does not contain '[Languages]' section.");
                    }
                    // text6 becomes the base name of the language file entries inside the zip,
                    // while documentName becomes the display name; both stay null if the document
                    // is not found.
                    string text6 = null;
                    documentName = null;
                    // The extract "_EXTR_", names starting with "_AEXTR_" and names under "REF"
                    // plus a separator use the inner path itself as base name and need no Files
                    // entry.
                    if (text.Equals("_EXTR_", StringComparison.OrdinalIgnoreCase))
                    {
                        documentName = "Translation Extract";
                        text6 = text;
                    }
                    else if (text.StartsWith("_AEXTR_", StringComparison.OrdinalIgnoreCase))
                    {
                        // Separators become '-' so the display name has no path parts.
                        documentName = text.Replace(Path.DirectorySeparatorChar, '-');
                        text6 = text;
                    }
                    else
                    {
                        string text7 = text;
                        string value = "REF";
                        char directorySeparatorChar = Path.DirectorySeparatorChar;
                        if (text7.StartsWith(value + directorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                        {
                            documentName = text.Replace(Path.DirectorySeparatorChar, '-');
                            text6 = text;
                        }
                        else
                        {
                            // Ordinary documents must be listed in the PRJ Files section.
                            if (!transitConfigFile.HasSection("Files"))
                            {
                                throw new TransitInvalidFileException("The PRJ file does not contain a '[Files]' section.");
                            }
                            // The first "File..." item whose seventh part equals the inner path
                            // supplies the base name from its sixth part with trailing dots
                            // trimmed, so "docs\a." becomes "docs\a".
                            foreach (TransitConfigFile.PRJFileItem item2 in transitConfigFile["Files"].Items)
                            {
                                if (item2.Name.StartsWith("File", StringComparison.OrdinalIgnoreCase) && item2.Parts[7] == text)
                                {
                                    importedFilePRJEntry = item2;
                                    documentName = text.Replace(Path.DirectorySeparatorChar, '-');
                                    // PRJ parts are indexed from 0; index 6 holds the base name
                                    // and index 7 the inner path.
                                    text6 = item2.Parts[6].TrimEnd('.');
                                    break;
                                }
                            }
                        }
                    }
                    if (progressListener.IsCancelled)
                    {
                        return null;
                    }
                    // Sums the sizes of the chosen entries for the progress budget.
                    long num = 0L;
                    if (documentName != null)
                    {
                        // An entry counts when its name, as stored or with '/' turned into the
                        // system separator, equals base name plus "." plus the language extension
                        // of the current mode. The source branches come first, so they win when
                        // both extensions are the same.
                        foreach (ZipEntry item3 in zipFile)
                        {
                            if (!transitNXT && item3.Name.Equals(text6 + "." + text2, StringComparison.OrdinalIgnoreCase))
                            {
                                zipEntry2 = item3;
                                num += item3.Size;
                            }
                            else if (!transitNXT && item3.Name.Replace('/', Path.DirectorySeparatorChar).Equals(text6 + "." + text2, StringComparison.OrdinalIgnoreCase))
                            {
                                zipEntry2 = item3;
                                num += item3.Size;
                            }
                            else if (transitNXT && item3.Name.Equals(text6 + "." + text4, StringComparison.OrdinalIgnoreCase))
                            {
                                zipEntry2 = item3;
                                num += item3.Size;
                            }
                            else if (transitNXT && item3.Name.Replace('/', Path.DirectorySeparatorChar).Equals(text6 + "." + text4, StringComparison.OrdinalIgnoreCase))
                            {
                                zipEntry2 = item3;
                                num += item3.Size;
                            }
                            else if (!transitNXT && item3.Name.Equals(text6 + "." + text3, StringComparison.OrdinalIgnoreCase))
                            {
                                zipEntry3 = item3;
                                num += item3.Size;
                            }
                            else if (!transitNXT && item3.Name.Replace('/', Path.DirectorySeparatorChar).Equals(text6 + "." + text3, StringComparison.OrdinalIgnoreCase))
                            {
                                zipEntry3 = item3;
                                num += item3.Size;
                            }
                            else if (transitNXT && item3.Name.Equals(text6 + "." + text5, StringComparison.OrdinalIgnoreCase))
                            {
                                zipEntry3 = item3;
                                num += item3.Size;
                            }
                            else if (transitNXT && item3.Name.Replace('/', Path.DirectorySeparatorChar).Equals(text6 + "." + text5, StringComparison.OrdinalIgnoreCase))
                            {
                                zipEntry3 = item3;
                                num += item3.Size;
                            }
                        }
                        // Only the source file is required; without a target file the import is
                        // monolingual.
                        if (zipEntry2 == null)
                        {
                            throw new TransitInvalidFileException($"Document information missing, or the Transit package does not contain a file with this name ({documentName}).");
                        }
                    }
                    else
                    {
                        throw new TransitInvalidFileException($"Document information missing, or the Transit package does not contain a file with this name ({text}).");
                    }
                    // The budget is twice the total entry size. Example: two 600-byte entries give
                    // 2400; each file parse gets 2400/2/2/2 = 300, the post-parse step 2400/12 =
                    // 200, and the segment loop and skeleton write get 600 each.
                    progressListener.MaxProgress = (int)num * 2;
                    progressListener.CurrentProgress = 0;
                    // The parse share is split between source and target when both exist.
                    int num3 = progressListener.MaxProgress / 2 / 2 / ((zipEntry3 != null) ? 2 : 1);
                    int num4 = progressListener.MaxProgress / 2 / 2 / 3;
                    // The entry stream is disposed after parsing; the language file keeps what it
                    // needs in memory.
                    using (Stream streamToParse = zipFile.GetInputStream(zipEntry2))
                    {
                        if (!transitNXT)
                        {
                            sourceLanguageFile = new TransitPXFLanguageFile(documentName, transitConverterConfig, sourceSide: true);
                        }
                        else
                        {
                            sourceLanguageFile = new TransitXmlLanguageFile(documentName, transitConverterConfig, sourceSide: true);
                        }
                        // Import parses with false; export reparses the written skeleton with
                        // true.
                        sourceLanguageFile.ParseFromStream(streamToParse, false, progressListener, num3, zipEntry2.Size);
                    }
                    // The target file is parsed with the same flavour and budget as the source.
                    if (zipEntry3 != null)
                    {
                        using (Stream streamToParse2 = zipFile.GetInputStream(zipEntry3))
                        {
                            if (!transitNXT)
                            {
                                targetLanguageFile = new TransitPXFLanguageFile(documentName, transitConverterConfig, sourceSide: false);
                            }
                            else
                            {
                                targetLanguageFile = new TransitXmlLanguageFile(documentName, transitConverterConfig, sourceSide: false);
                            }
                            targetLanguageFile.ParseFromStream(streamToParse2, false, progressListener, num3, zipEntry3.Size);
                        }
                    }
                    if (progressListener.IsCancelled)
                    {
                        return null;
                    }
                    // Adds the post-parse share to the progress.
                    IProgressContext obj = progressListener;
                    obj.CurrentProgress += num4;
                }
            }
            catch (Exception innerException)
            {
                // Any failure while reading, including invalid-package errors, is wrapped in a
                // general exception. The finally block closes the zip on every path, including
                // cancellation.
                throw new Exception("Document in Transit package failes to import.", innerException);
            }
            finally
            {
                if (zipFile != null)
                {
                    zipFile.Close();
                }
            }
            // The three collections run in lockstep: index n of each belongs to the same row,
            // which createTranslatableSections and the origdata dictionary rely on.
            ExSegmentCollection sourceColl = new ExSegmentCollection();
            ExSegmentCollection targetColl = new ExSegmentCollection();
            ExTranslationStatusCollection statusColl = new ExTranslationStatusCollection();
            // Same share as the loop's: a quarter of the maximum, used again for writing the
            // skeleton.
            int num5 = progressListener.MaxProgress / 2 / 2;
            double currentProgress = progressListener.CurrentProgress;
            // Progress added per source segment.
            double num6 = (double)num5 / (double)sourceLanguageFile.SegmentDataCount;
            try
            {
                // Rows are paired by index, so both files must have the same segment count.
                if (targetLanguageFile != null && sourceLanguageFile.SegmentDataCount != targetLanguageFile.SegmentDataCount)
                {
                    throw new TransitInvalidFileException("The source and target language files in the Transit package does not contain the same number of segments.");
                }
                // Markup definitions apply only to .pxf packages; if no FFD GUID matches,
                // hasValidFFD stays false and markup stays plain text.
                if (!transitNXT)
                {
                    foreach (TransitConfigFile item4 in ffdConfigFiles)
                    {
                        if (item4.HasSection("FileVersion") && item4["FileVersion"].HasItemWithNotNullValue("GUID") && sourceLanguageFile.FileFormatGuid == item4["FileVersion"]["GUID"].Value)
                        {
                            processFFDContent(item4);
                            hasValidFFD = true;
                            break;
                        }
                    }
                }
                // Rows read-only on either side are skipped and go into no collection; they
                // survive only in the skeleton, and export skips them.
                for (int i = 0; i < sourceLanguageFile.SegmentDataCount; i++)
                {
                    if (targetLanguageFile == null || !targetLanguageFile[i].Readonly)
                    {
                        if (!sourceLanguageFile[i].Readonly)
                        {
                            // Adds the row's part tag "L"+(i+1), moves translatable attribute
                            // values out of the source segment and returns them as extra segments.
                            List<ExSegment> collection = processSegmentForImport(sourceLanguageFile, sourceLanguageFile[i], i, transitConverterConfig);
                            // A source that is empty or only whitespace, with every tag attribute
                            // untranslatable (-1), is marked read-only on both sides and not
                            // imported. A whitespace-only attribute (-2) still keeps the row.
                            if ((sourceLanguageFile[i].Segment.Text.Length == 0 || onlyWSSegmentRegex.IsMatch(sourceLanguageFile[i].Segment.Text)) && !Array.Exists(sourceLanguageFile[i].Segment.ITags, (ExITag tag) => Array.Exists(tag.Attributes, (ExAttr attr) => attr.TextHolderSegment != -1)))
                            {
                                sourceLanguageFile[i].Readonly = true;
                                if (targetLanguageFile != null)
                                {
                                    targetLanguageFile[i].Readonly = true;
                                }
                                continue;
                            }
                            // Without a target file, each source segment gets an empty target
                            // carrying the same part label, so later lookups by the target's part
                            // ID still work.
                            if (targetLanguageFile == null)
                            {
                                finalizeSegmentForImport(sourceLanguageFile[i].Segment, sourceSide: true);
                                sourceColl.Add(sourceLanguageFile[i].Segment);
                                // The label is taken from the source's last part tag.
                                targetColl.Add(new ExSegment(sourceLanguageFile[i].Segment.SegmentParts.Last().PartID));
                                // Each extracted attribute segment follows its main segment with
                                // an empty target and a fresh status.
                                foreach (ExSegment item5 in collection)
                                {
                                    finalizeSegmentForImport(item5, sourceSide: true);
                                    sourceColl.Add(item5);
                                    targetColl.Add(new ExSegment());
                                    statusColl.Add(new ExTranslationSegmentStatus());
                                }
                                // All statuses here are new default objects, so their order in
                                // statusColl does not matter.
                                statusColl.Add(new ExTranslationSegmentStatus());
                            }
                            else
                            {
                                // The target row is processed the same way, and its extracted
                                // attribute segments come back in list.
                                List<ExSegment> list = processSegmentForImport(targetLanguageFile, targetLanguageFile[i], i, transitConverterConfig);
                                int num7 = -1;
                                // A JoinStarter is followed by InBetweenJoined rows and a
                                // JoinEnder. If another status interrupts the run before an ender,
                                // num7 stays -1 and nothing is merged.
                                if (targetLanguageFile[i].VirtualSegmentJoin == SegmentData.VirtualSegmentJoinStatus.JoinStarter)
                                {
                                    // The run is searched on the target side only.
                                    for (int j = i + 1; j < targetLanguageFile.SegmentDataCount; j++)
                                    {
                                        if (targetLanguageFile[j].VirtualSegmentJoin == SegmentData.VirtualSegmentJoinStatus.JoinEnder)
                                        {
                                            num7 = j;
                                            break;
                                        }
                                        // Any status other than InBetweenJoined ends the search
                                        // without an ender.
                                        if (targetLanguageFile[j].VirtualSegmentJoin != SegmentData.VirtualSegmentJoinStatus.InBetweenJoined)
                                        {
                                            break;
                                        }
                                    }
                                    // Each joined source row k is processed with the starter's
                                    // index, so its part tag is also "L"+(i+1). It is then
                                    // appended to the starter segment.
                                    if (num7 != -1)
                                    {
                                        for (int k = i + 1; k <= num7; k++)
                                        {
                                            List<ExSegment> collection2 = processSegmentForImport(sourceLanguageFile, sourceLanguageFile[k], i, transitConverterConfig);
                                            // The joined row's attribute holder numbers start
                                            // again at 1, so they are shifted by the starter's
                                            // current inline tag count before merging.
                                            ExITag[] iTags = sourceLanguageFile[k].Segment.ITags;
                                            foreach (ExITag exITag in iTags)
                                            {
                                                if (exITag.Attributes == null)
                                                {
                                                    continue;
                                                }
                                                ExAttr[] attributes = exITag.Attributes;
                                                foreach (ExAttr exAttr in attributes)
                                                {
                                                    if (exAttr.TextHolderSegment > 0)
                                                    {
                                                        exAttr.TextHolderSegment += sourceLanguageFile[i].Segment.ITags.Length;
                                                    }
                                                }
                                            }
                                            // Its extracted attribute segments join the starter's
                                            // list.
                                            collection.AddRange(collection2);
                                            // The segments are merged into the starter's source
                                            // segment.
                                            sourceLanguageFile[i].Segment.AddSegment(sourceLanguageFile[k].Segment, false);
                                            // After merging, only the last part tag is kept, so
                                            // the merged segment still has a single label.
                                            ExSegmentPart part = sourceLanguageFile[i].Segment.SegmentParts[sourceLanguageFile[i].Segment.SegmentParts.Length - 1];
                                            sourceLanguageFile[i].Segment.Tags.RemoveAll((ExTag t) => t is ExSegmentPart);
                                            sourceLanguageFile[i].Segment.AddTag(part);
                                            sourceLanguageFile[i].Segment.ClearTagBuffers();
                                            // The snapshot is refreshed after every merge, so the
                                            // final one holds the whole joined text.
                                            sourceLanguageFile[i].Segment.original = (ExSegment)sourceLanguageFile[i].Segment.Clone();
                                        }
                                    }
                                }
                                // When the target has more translatable attributes than the
                                // source, both rows become PartiallyEdited and a warning with file
                                // name and row index is logged. Target attributes beyond the
                                // source count are not paired below.
                                if (collection.Count < list.Count)
                                {
                                    sourceLanguageFile[i].Status.TranslationState = ExTranslationState.PartiallyEdited;
                                    targetLanguageFile[i].Status.TranslationState = ExTranslationState.PartiallyEdited;
                                    progressListener.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("Transit.TranslatableAttributeMismatch"), Path.GetFileName(importOptions.FilePath), i));
                                }

                                // The segments are finalized before whitespace is copied, so
                                // StartingWS and EndingWS are already split off.
                                finalizeSegmentForImport(sourceLanguageFile[i].Segment, sourceSide: true);
                                finalizeSegmentForImport(targetLanguageFile[i].Segment, sourceSide: false);
                                // The target takes the source's leading and trailing whitespace.
                                // If a source value is null, Clone throws and the empty catch
                                // keeps the target's own values.
                                try
                                {
                                    targetLanguageFile[i].Segment.StartingWS = (string)sourceLanguageFile[i].Segment.StartingWS.Clone();
                                    targetLanguageFile[i].Segment.EndingWS = (string)sourceLanguageFile[i].Segment.EndingWS.Clone();
                                }
                                catch
                                {
                                }
                                // This snapshot is what export compares against to decide whether
                                // a row changed.
                                targetLanguageFile[i].Segment.original = (ExSegment)targetLanguageFile[i].Segment.Clone();
                                sourceColl.Add(sourceLanguageFile[i].Segment);
                                targetColl.Add(targetLanguageFile[i].Segment);
                                // Each source attribute segment is paired with the target's at the
                                // same position. Where the target has none, a clone of the source
                                // stands in as target.
                                for (int l = 0; l < collection.Count; l++)
                                {
                                    finalizeSegmentForImport(collection[l], sourceSide: true);
                                    if (l < list.Count)
                                    {
                                        finalizeSegmentForImport(list[l], sourceSide: false);
                                        list[l].StartingWS = (string)collection[l].StartingWS.Clone();
                                        list[l].EndingWS = (string)collection[l].EndingWS.Clone();
                                    }
                                    collection[l].original = (ExSegment)collection[l].Clone();
                                    sourceColl.Add(collection[l]);
                                    // The target element is the paired segment or the source
                                    // clone.
                                    targetColl.Add((l < list.Count) ? list[l] : ((ExSegment)collection[l].Clone()));
                                }
                                // The main row keeps the target file's status; each attribute
                                // segment gets a fresh one.
                                statusColl.Add(targetLanguageFile[i].Status);
                                for (int m = 0; m < collection.Count; m++)
                                {
                                    statusColl.Add(new ExTranslationSegmentStatus());
                                }
                                // Jumps to the ender so the loop's increment continues after the
                                // joined run.
                                if (num7 != -1)
                                {
                                    i = num7;
                                }
                            }
                        }
                    }
                    // Progress is advanced once per loop pass, including skipped rows.
                    currentProgress += num6;
                    progressListener.CurrentProgress = (int)currentProgress;
                }
                // The skeleton is written from the target file when there is one; export reads
                // doc.mrd back and fills in the translations.
                ITransitLanguageFile transitLanguageFile = targetLanguageFile ?? sourceLanguageFile;
                // Writing the skeleton gets the second quarter share.
                transitLanguageFile.WriteToMrd(Path.Combine(importOptions.SkeletonStorageDir, "doc.mrd"), progressListener, num5);
                ParagraphBasedImportResult paragraphBasedImportResult = new ParagraphBasedImportResult();
                // createTranslatableSections folds the attribute segments into their sections and
                // removes them from all three collections. After it, the collections hold only
                // main rows.
                paragraphBasedImportResult.Sections = createTranslatableSections(sourceColl, statusColl, targetColl);
                // Every inline tag of every section, on either side, is registered as optional,
                // with each attribute flagged translatable as it is in the section.
                TagDefinitionConverter tagDefinitionConverter = new TagDefinitionConverter(transitConverterConfig);
                // Each section's tags are passed to ConvertList in turn.
                foreach (TranslatableSection section in paragraphBasedImportResult.Sections)
                {
                    List<TagDefinitionElement> list2 = new List<TagDefinitionElement>();
                    foreach (SectionChar item6 in section.Source.Chars.Where((SectionChar c) => c.ITag != null))
                    {
                        List<TagDefinitionAttribute> list3 = new List<TagDefinitionAttribute>();
                        foreach (SectionAttribute attribute in item6.ITag.Attributes)
                        {
                            list3.Add(new TagDefinitionAttribute(attribute.Name, false, false, attribute.IsTranslatable));
                        }
                        list2.Add(new TagDefinitionElement(item6.ITag.Name, TagDefinitionElement.RequiredType.Optional, list3));
                    }
                    foreach (SectionChar item7 in section.Target.Chars.Where((SectionChar c) => c.ITag != null))
                    {
                        List<TagDefinitionAttribute> list4 = new List<TagDefinitionAttribute>();
                        foreach (SectionAttribute attribute2 in item7.ITag.Attributes)
                        {
                            list4.Add(new TagDefinitionAttribute(attribute2.Name, false, false, attribute2.IsTranslatable));
                        }
                        list2.Add(new TagDefinitionElement(item7.ITag.Name, TagDefinitionElement.RequiredType.Optional, list4));
                    }
                    tagDefinitionConverter.ConvertList(list2);
                }
                // The tag definition and the configuration used during import are returned with
                // the sections.
                paragraphBasedImportResult.TagDefinition = tagDefinitionConverter.GetTagDefinition();
                paragraphBasedImportResult.ConfigAfterImport = transitConverterConfig;
                // Keyed by the target's first part ID, such as "L5", so createExCollections can
                // give each exported segment pair its imported original again.
                Dictionary<string, ExSegment[]> dictionary = new Dictionary<string, ExSegment[]>();
                for (int num9 = 0; num9 < sourceColl.Count; num9++)
                {
                    dictionary[targetColl[num9].SegmentParts[0].PartID] = new ExSegment[2]
                    {
                    sourceColl[num9],
                    targetColl[num9]
                    };
                }
                // Written in binary beside the skeleton; export reads it back from the same
                // folder.
                SerializationHelper.SerializeBinary(dictionary, Path.Combine(importOptions.SkeletonStorageDir, "origdata.bin"));
                return paragraphBasedImportResult;
            }
            catch (Exception ex)
            {
                // Markup parse errors are rethrown unwrapped so their message reaches the caller;
                // everything else is wrapped.
                if (ex is TransitInvalidMarkupException)
                {
                    throw;
                }
                throw new Exception("Document in Transit package failed to import.", ex);
            }
        }

        /// <summary>
        /// Prepares one segment for the framework. Jamo characters are normalized and leading and
        /// trailing whitespace moves into StartingWS and EndingWS. Newlines and tabs become
        /// non-editable "mq:ch" tags whose val holds the removed text. In transitNXT mode,
        /// single-attribute "st:it" WS tags become newlines or spaces.
        /// </summary>
        private void finalizeSegmentForImport(ExSegment segment, bool sourceSide)
        {
            // Jamo normalization comes first, before any whitespace or tag work.
            segment.NormalizeJamoCharacters();
            segment.CreateEndingWSFromActualText();
            segment.CreateStartingWSFromActualText();
            // Line breaks and tabs are turned into tags only for .pxf packages; tabs are handled
            // again below for both modes.
            if (!transitNXT)
            {
                Match match;
                // The text shrinks on every pass, so matching starts over from the beginning until
                // nothing is left.
                while ((match = newLineRegex.Match(segment.Text)).Success)
                {
                    // Example: "a\r\nb" gives a tag at position 1 with val "\r\n", and the text
                    // becomes "ab".
                    ExITag exITag = new ExITag(ExITagType.OpenClose, match.Index);
                    exITag.Name = "mq:ch";
                    exITag.NotEditable = true;
                    exITag.Attributes = new ExAttr[1] { new ExAttr() };
                    exITag.Attributes[0].Name = "val";
                    exITag.Attributes[0].Value = match.Value;
                    exITag.Attributes[0].TextHolderSegment = -1;
                    bool inserted = false;
                    // Inserting before the first tag that lies after the match keeps the list
                    // sorted by position; tags already at the same position stay in front.
                    for (int position = 0; position < segment.Tags.Count; position++)
                    {
                        if (segment.Tags[position].pos > match.Index)
                        {
                            segment.Tags.Insert(position, exITag);
                            inserted = true;
                            break;
                        }
                    }
                    if (!inserted)
                    {
                        segment.AddTag(exITag);
                    }
                    // Removes the matched text from the segment.
                    segment.RemoveString(match.Index, match.Length, false);
                }
            }
            // Catches the tabs left in transitNXT mode; in .pxf mode newLineRegex has already
            // removed them.
            int tabIndex = -1;
            while ((tabIndex = segment.Text.IndexOf("\t")) != -1)
            {
                ExITag exITag2 = new ExITag(ExITagType.OpenClose, tabIndex);
                exITag2.Name = "mq:ch";
                exITag2.NotEditable = true;
                exITag2.Attributes = new ExAttr[1] { new ExAttr() };
                exITag2.Attributes[0].Name = "val";
                exITag2.Attributes[0].Value = "\t";
                exITag2.Attributes[0].TextHolderSegment = -1;
                bool flag2 = false;
                for (int l = 0; l < segment.Tags.Count; l++)
                {
                    if (segment.Tags[l].pos > tabIndex)
                    {
                        segment.Tags.Insert(l, exITag2);
                        flag2 = true;
                        break;
                    }
                }
                if (!flag2)
                {
                    segment.AddTag(exITag2);
                }
                segment.RemoveString(tabIndex, 1, false);
            }
            // Index 10 is the first letter of the type value after `<WS type="`. Example: `<WS
            // type="nnn"/>` counts 3 newlines. A WS tag at position 0, before any other kind of
            // tag, adds to StartingWS; one at the end of the text, or at 0 after another tag, is
            // prepended to EndingWS.
            if (transitNXT)
            {
                bool flag3 = false;
                List<ExITag> list = new List<ExITag>();
                ExITag[] iTags = segment.ITags;
                foreach (ExITag exITag3 in iTags)
                {
                    // Only tags at the very start or end of the text qualify as newline WS tags.
                    if ((exITag3.pos == segment.Text.Length || exITag3.pos == 0) && exITag3.Name == "st:it" && exITag3.Attributes != null && exITag3.Attributes.Length == 1 && exITag3.Attributes[0].Value.StartsWith("<WS type=\"n", StringComparison.OrdinalIgnoreCase))
                    {
                        int num = 0;
                        // Counts the consecutive 'n' letters.
                        while (exITag3.Attributes[0].Value[10 + num] == 'n')
                        {
                            num++;
                        }
                        // flag3 becomes true at the first tag that is not a newline WS tag, so
                        // later WS tags at position 0 count as trailing.
                        if (exITag3.pos == 0 && !flag3)
                        {
                            segment.StartingWS += new string('\n', num);
                        }
                        else
                        {
                            // Newline WS tags at the end of the text are prepended to EndingWS.
                            segment.EndingWS = new string('\n', num) + segment.EndingWS;
                        }
                        list.Add(exITag3);
                    }
                    else
                    {
                        flag3 = true;
                    }
                    // An 's' WS tag anywhere in the segment becomes that many spaces of real text
                    // at its position. Example: type "ss" inserts two spaces.
                    if (exITag3.Name == "st:it" && exITag3.Attributes != null && exITag3.Attributes.Length == 1 && exITag3.Attributes[0].Value.StartsWith("<WS type=\"s", StringComparison.OrdinalIgnoreCase))
                    {
                        int num2 = 0;
                        while (exITag3.Attributes[0].Value[10 + num2] == 's')
                        {
                            num2++;
                        }
                        // Inserts the spaces into the text at the tag's position.
                        segment.InsertString(exITag3.pos, new string(' ', num2), false, false, false, false, false);
                        list.Add(exITag3);
                    }
                }
                // The converted tags are removed after the loop, because the loop runs over the
                // ITags array.
                foreach (ExITag item in list)
                {
                    segment.Tags.Remove(item);
                }
            }
            // The tag list was edited directly above, so the segment's tag buffers are cleared.
            segment.ClearTagBuffers();
        }

        /// <summary>
        /// Turns one parsed row into an importable segment plus the text segments of its
        /// translatable attributes. Attributes marked 0 become holders numbered 1, 2, 3 in tag
        /// order; empty or whitespace-only values become -2 and stay inline. Example: values
        /// "Hello" then " " give holder 1 with a segment "Hello", and -2.
        /// </summary>
        private List<ExSegment> processSegmentForImport(ITransitLanguageFile langFile, SegmentData segmentData, int idx, TransitConverterConfig config)
        {
            // Markup is matched into tags here only for .pxf packages with a processed FFD; in
            // transitNXT mode the language file already yields tags.
            if (hasValidFFD && !transitNXT)
            {
                matchMarkupsInSegmentCreateITags(segmentData.Segment, config);
            }
            // Labels count from 1: idx 0 gives "L1".
            ExSegmentPart exSegmentPart = new ExSegmentPart("L" + (idx + 1));
            exSegmentPart.pos = segmentData.Segment.Text.Length;
            segmentData.Segment.AddTag(exSegmentPart);
            // The first part tag's ID, for a newly parsed segment the one just added, is what
            // export matches skeleton rows against.
            segmentData.ImportedAsLabel = segmentData.Segment.SegmentParts[0].PartID;
            // The segment is marked against splitting and joining, and forced to end at the Enter.
            segmentData.Segment.AddNoSplitJoinReason();
            segmentData.Segment.EnterForcedEnd = true;
            List<ExSegment> list = new List<ExSegment>();
            // Holder numbers are offsets from the main segment's index in the collections, which
            // is why they start at 1.
            int num = 1;
            // Tags are visited in list order, so holder numbers follow the order of the tags.
            for (int i = 0; i < segmentData.Segment.Tags.Count; i++)
            {
                if (!(segmentData.Segment.Tags[i] is ExITag))
                {
                    continue;
                }
                ExITag exITag = (ExITag)segmentData.Segment.Tags[i];
                if (exITag.Attributes == null)
                {
                    continue;
                }
                for (int j = 0; j < exITag.Attributes.Length; j++)
                {
                    // Only attributes still marked 0 with a value are taken; -1 and values already
                    // taken are left alone.
                    if (exITag.Attributes[j].TextHolderSegment == 0 && exITag.Attributes[j].Value != null)
                    {
                        // Nothing to translate, so the value stays in the tag and is marked -2.
                        if (onlyWSSegmentRegex.IsMatch(exITag.Attributes[j].Value) || exITag.Attributes[j].Value == string.Empty)
                        {
                            exITag.Attributes[j].TextHolderSegment = -2;
                            continue;
                        }
                        // The value moves into its own segment with tag-attribute text
                        // transformed; the attribute keeps only the holder number.
                        ExSegment item = new ExSegment();
                        item.resetText(exITag.Attributes[j].Value);
                        item.TransformITagAttValText();
                        exITag.Attributes[j].Value = null;
                        exITag.Attributes[j].TextHolderSegment = num;
                        list.Add(item);
                        num++;
                    }
                }
            }
            // The tag list was changed, so the tag buffers are cleared.
            segmentData.Segment.ClearTagBuffers();
            return list;
        }

        /// <summary>
        /// Finds every FFD markup in the raw text and turns it into an inline tag. Matches of all
        /// definitions are collected, sorted and applied greedily, each one skipped if an earlier
        /// removal already took its text. Escaped characters are then decoded, and tag positions
        /// are corrected for each removal and replacement.
        /// </summary>
        private void matchMarkupsInSegmentCreateITags(ExSegment segment, TransitConverterConfig config)
        {
            // Guards against the wrong mode; transitNXT segments arrive with their tags already
            // parsed.
            if (transitNXT)
            {
                throw new ApplicationException("Markups should not be matched in NXT segments, they should be parsed from the language file.");
            }
            // Both collections must have been built by processFFDContent first.
            if (markupCharReplaces == null || markupRegexes == null)
            {
                throw new ApplicationException("The File Format Definition file has not been processed, or none was present.");
            }
            // The builder is edited while matching continues on the unchanged text copy.
            BridarixStringBuilder bridarixStringBuilder = new BridarixStringBuilder(segment.Text);
            string text = segment.Text;
            List<ExTag> list = new List<ExTag>(segment.Tags);
            List<KeyValuePair<Match, TransitMarkup>> list2 = new List<KeyValuePair<Match, TransitMarkup>>();
            // All matches are taken on the same original text, so their indexes are comparable.
            foreach (TransitMarkup markupRegex in markupRegexes)
            {
                foreach (Match item2 in markupRegex.Regex.Matches(text))
                {
                    if (item2.Success)
                    {
                        list2.Add(new KeyValuePair<Match, TransitMarkup>(item2, markupRegex));
                    }
                }
            }
            // Sorted by index; at equal index, non-Global markups come first, then by length:
            // shorter first when ImportTreatMarkupAsXML is on, longer first when it is off.
            list2.Sort((KeyValuePair<Match, TransitMarkup> m1, KeyValuePair<Match, TransitMarkup> m2) => (m1.Key.Index != m2.Key.Index) ? m1.Key.Index.CompareTo(m2.Key.Index) : ((m1.Value.MarkupName.ToLower() == "global" && m2.Value.MarkupName.ToLower() != "global") ? 1 : ((m2.Value.MarkupName.ToLower() != "global" || m1.Value.MarkupName.ToLower() == "global") ? ((config.ImportTreatMarkupAsXML ? 1 : (-1)) * m1.Key.Length.CompareTo(m2.Key.Length)) : (-1))));
            // removedLength is the total removed so far, which turns an index in the original text
            // into one in the builder.
            int removedLength = 0;
            int num = int.MinValue;
            foreach (KeyValuePair<Match, TransitMarkup> item in list2)
            {
                Match key = item.Key;
                // The sort orders by index, so indexes must not decrease.
                if (key.Index < num)
                {
                    throw new ApplicationException("Transit markup matching error, the matches in the segment are in the wrong order.");
                }
                num = key.Index;
                // A match is applied only if the builder still holds its exact text at the shifted
                // position, so a match inside an already removed one is skipped. A match that is a
                // whole named entity stays text. Example: "<b>" at 1 and "</b>" at 5 in
                // "a<b>c</b>" give tags at 1 and 2 and the text "ac".
                if (key.Index - removedLength >= 0 && bridarixStringBuilder.ToString(key.Index - removedLength, key.Length) == key.Value && markupCharNonUnicode.Match(key.Value).Value != key.Value)
                {
                    // Tags after the cut move left by the match length; tags exactly at the cut
                    // stay where they are.
                    bridarixStringBuilder.Remove(key.Index - removedLength, key.Length);
                    foreach (ExTag item4 in list)
                    {
                        if (item4.pos > key.Index - removedLength)
                        {
                            item4.pos -= key.Length;
                        }
                    }
                    // The new tag sits at the builder position where the markup was cut out.
                    ExITag item3 = createItagFromMarkup(key, item.Value, config);
                    item3.pos = key.Index - removedLength;
                    list.Add(item3);
                    // Adds this match to the total removed.
                    removedLength += key.Length;
                }
            }
            // Each decoded replacement shrinks a key of length L to one character, so later tags
            // move left by L-1. Example: a 3-character key moves the tags after it by 2.
            // Enumerating the iterator is what performs the decoding.
            foreach (KeyValuePair<int, int> item5 in decodeCharReplacesInText(bridarixStringBuilder))
            {
                foreach (ExTag item6 in list)
                {
                    if (item6.pos > item5.Key)
                    {
                        item6.pos -= item5.Value - 1;
                    }
                }
            }
            segment.resetText(bridarixStringBuilder.ToString());
            // Stable insertion sort by position: tags at the same position keep their relative
            // order, which the nested loops depend on.
            for (int i = 1; i < list.Count; i++)
            {
                ExTag exTag = list[i];
                int num2 = i - 1;
                while (num2 >= 0 && list[num2].pos.CompareTo(exTag.pos) > 0)
                {
                    list[num2 + 1] = list[num2];
                    num2--;
                }
                list[num2 + 1] = exTag;
            }
            // The segment's tags are rebuilt from the sorted list.
            segment.Tags.Clear();
            segment.ClearTagBuffers();
            foreach (ExTag item7 in list)
            {
                segment.AddTag(item7);
            }
        }

        /// <summary>
        /// Lazy iterator: nothing is replaced, and no mode exception is thrown, until the caller
        /// enumerates. Each replacement yields its position and the key length it replaced.
        /// </summary>
        private IEnumerable<KeyValuePair<int, int>> decodeCharReplacesInText(BridarixStringBuilder text)
        {
            // Decoding applies only to .pxf packages.
            if (transitNXT)
            {
                throw new ApplicationException("No character decoding is necessary for Transit NXT.");
            }
            int index3 = -1;
            foreach (KeyValuePair<string, char> markupCharReplace in markupCharReplaces)
            {
                // The search restarts from the beginning after each replacement.
                while ((index3 = text.IndexOf(markupCharReplace.Key)) != -1)
                {
                    text.Remove(index3, markupCharReplace.Key.Length);
                    text.Insert(index3, markupCharReplace.Value);
                    yield return new KeyValuePair<int, int>(index3, markupCharReplace.Key.Length);
                }
            }
        }

        /// <summary>
        /// Builds the tag for one matched markup. In XML mode, except for XML declarations,
        /// translatable attribute parts are swapped for numbered placeholder attributes so the
        /// markup parses as one XML tag, and the originals are restored afterwards. Otherwise the
        /// markup text is split into alternating untranslatable and translatable "val" attributes
        /// of an "st:it" tag.
        /// </summary>
        private ExITag createItagFromMarkup(Match m, TransitMarkup markup, TransitConverterConfig config)
        {
            // Anything other than an XML declaration is parsed as XML in this mode.
            if (config.ImportTreatMarkupAsXML && (!m.Value.StartsWith("<?xml") || !m.Value.EndsWith("?>")))
            {
                BridarixStringBuilder bridarixStringBuilder = new BridarixStringBuilder(m.Value);
                List<string> list = new List<string>();
                // Without attribute patterns, the markup text goes to the XML parser unchanged.
                if (markup.TranslatableAttrMatch != null)
                {
                    string markupText = bridarixStringBuilder.ToString();
                    Match match = markup.TranslatableAttrMatch.Match(markupText);
                    int num = 0;
                    // num is the net shift between positions in markupText and in the builder: it
                    // grows by each removed part and shrinks by each inserted placeholder. num2
                    // keeps its value from before the current part.
                    while (match.Success)
                    {
                        int num2 = num;
                        int num3;
                        int num4;
                        // Without an explicit end, the translatable part is the start match
                        // itself; with one, it runs from the start match to the end of the end
                        // match.
                        if (markup.TranslatableAttrMatchExplicitEnd == null)
                        {
                            list.Add(match.Value);
                            num3 = match.Index - num;
                            num4 = match.Length;
                            num += match.Length;
                        }
                        else
                        {
                            // The end is searched from where the start match finishes; no end
                            // throws and suggests importing without XML handling.
                            Match match2 = markup.TranslatableAttrMatchExplicitEnd.Match(markupText, match.Index + match.Length);
                            if (!match2.Success)
                            {
                                throw new TransitInvalidMarkupException(string.Format("Markup '{0}' in Transit language file cannot be parsed. Try import without treating the markups as XML.", bridarixStringBuilder));
                            }
                            num3 = match.Index - num;
                            num4 = match2.Index + match2.Length - match.Index;
                            list.Add(bridarixStringBuilder.ToString(num3, num4));
                            num += num4;
                        }
                        // A part that some markup definition matches completely, from 0 to its
                        // full length, is not made translatable.
                        bool flag = false;
                        foreach (TransitMarkup markupRegex in markupRegexes)
                        {
                            Match match3 = markupRegex.Regex.Match(bridarixStringBuilder.ToString(num3, num4));
                            if (match3.Success && match3.Index == 0 && match3.Length == num4)
                            {
                                flag = true;
                                break;
                            }
                        }
                        // Skipped parts stay in list, so the placeholder number list.Count - 1
                        // always points at its own entry.
                        if (flag)
                        {
                            match = match.NextMatch();
                            continue;
                        }
                        // Example: the third recorded part becomes MQ%TRATTRReplaced="2".
                        string text = "MQ%TRATTRReplaced=\"" + (list.Count - 1) + "\"";
                        bridarixStringBuilder.Remove(num3, num4);
                        bridarixStringBuilder.Insert(match.Index - num2, text);
                        num -= text.Length;
                        match = match.NextMatch();
                    }
                }
                // If the XML parser cannot resolve the text, a numeric character reference is
                // tried; if both fail, the markup is reported as unparsable.
                ExSegmentXml exSegmentXml = new ExSegmentXml();
                ExITag exITagResult;
                // The entity fallback uses the markup's index in the segment.
                if ((exITagResult = exSegmentXml.ResolveInline(bridarixStringBuilder.ToString())) == null && !tryResolveEntityReferenceAsITag(m.Index, bridarixStringBuilder.ToString(), out exITagResult))
                {
                    throw new TransitInvalidMarkupException(string.Format(RentaZoResourceManager.Instance.GetString("Transit.PXFImport.MarkupParseError"), bridarixStringBuilder));
                }
                // The position is the markup's index in the original text; the caller sets the
                // final one.
                exITagResult.pos = m.Index;
                exITagResult.NotEditable = true;
                ExAttr[] attributes = exITagResult.Attributes;
                for (int i = 0; i < attributes.Length; i++)
                {
                    ExAttr exAttr = attributes[i];
                    // The stored part has the shape name="value". Example: `alt="Hi"` has '=' at
                    // 3, so the name is "alt" and the value is Substring(5, 2) = "Hi".
                    if (exAttr.Name == "MQ%TRATTRReplaced")
                    {
                        string msg = list[int.Parse(exAttr.Value)];
                        int num5 = msg.IndexOf('=');
                        exAttr.Name = msg.Substring(0, num5);
                        // The value starts two places after '=' and drops the last character, the
                        // closing quote.
                        exAttr.Value = msg.Substring(num5 + 2, msg.Length - num5 - 3);
                        exAttr.TextHolderSegment = 0;
                    }
                    else
                    {
                        // Every attribute that was not a placeholder is untranslatable.
                        exAttr.TextHolderSegment = -1;
                    }
                    // Escaped characters in values are decoded; the empty loop drives the lazy
                    // iterator.
                    if (exAttr.Value != null)
                    {
                        BridarixStringBuilder text2 = new BridarixStringBuilder(exAttr.Value);
                        foreach (KeyValuePair<int, int> item in decodeCharReplacesInText(text2))
                        {
                        }
                        exAttr.Value = text2.ToString();
                    }
                }
                return exITagResult;
            }
            // Non-XML mode. num6 is the end of the last part written. With an explicit end, only
            // the text between the delimiters becomes translatable, unlike XML mode, where the
            // delimiters are part of the piece.
            List<ExAttr> list2 = new List<ExAttr>();
            if (markup.TranslatableAttrMatch != null)
            {
                // Marks the end of the last part taken so far.
                int num6 = 0;
                Match match4 = markup.TranslatableAttrMatch.Match(m.Value);
                while (match4.Success)
                {
                    int num7;
                    int num8;
                    // Without an end pattern, the start match is the translatable part.
                    if (markup.TranslatableAttrMatchExplicitEnd == null)
                    {
                        num7 = match4.Index;
                        num8 = match4.Length;
                    }
                    else
                    {
                        // The end is searched after the start match; if none is found the markup
                        // is invalid.
                        Match match5 = markup.TranslatableAttrMatchExplicitEnd.Match(m.Value, match4.Index + match4.Length);
                        if (!match5.Success)
                        {
                            throw new TransitInvalidMarkupException($"Markup '{m.Value}' in Transit language file is invalid; the enod of one of the translatable attributes is not found.");
                        }
                        // The part starts after the start match and stops before the end match.
                        num7 = match4.Index + match4.Length;
                        num8 = match5.Index - num7;
                    }
                    // Same full-match test as in XML mode: such a part stays in the surrounding
                    // text.
                    bool flag2 = false;
                    foreach (TransitMarkup markupRegex2 in markupRegexes)
                    {
                        Match match6 = markupRegex2.Regex.Match(m.Value.Substring(num7, num8));
                        if (match6.Success && match6.Index == 0 && match6.Length == num8)
                        {
                            flag2 = true;
                            break;
                        }
                    }
                    if (flag2)
                    {
                        match4 = match4.NextMatch();
                        continue;
                    }
                    // The text between the previous part and this one becomes an untranslatable
                    // attribute.
                    if (num7 > num6)
                    {
                        list2.Add(new ExAttr
                        {
                            TextHolderSegment = -1,
                            Value = m.Value.Substring(num6, num7 - num6)
                        });
                    }
                    // The translatable part is marked 0 so processSegmentForImport moves it into
                    // its own segment.
                    list2.Add(new ExAttr
                    {
                        TextHolderSegment = 0,
                        Value = m.Value.Substring(num7, num8)
                    });
                    num6 = num7 + num8;
                    match4 = match4.NextMatch();
                }
                // The rest after the last part is always added, even when it is empty.
                list2.Add(new ExAttr
                {
                    TextHolderSegment = -1,
                    Value = m.Value.Substring(num6)
                });
                // With several parts, each name gets "val" plus its 1-based position appended.
                // Example: `<a t="x">` with the start match `t="x"` and no end gives val1 `<a `,
                // val2 `t="x"`, val3 `>`.
                foreach (ExAttr item2 in list2)
                {
                    if (list2.Count > 1)
                    {
                        item2.Name = item2.Name + "val" + (list2.IndexOf(item2) + 1);
                    }
                    else
                    {
                        item2.Name = "val";
                    }
                }
            }
            else
            {
                // Without attribute patterns, the whole markup is one untranslatable "val".
                list2.Add(new ExAttr
                {
                    Name = "val",
                    TextHolderSegment = -1,
                    Value = m.Value
                });
            }
            // Tags built this way are OpenClose "st:it" tags that cannot be edited.
            ExITag exITag = new ExITag(ExITagType.OpenClose, m.Index);
            exITag.Name = "st:it";
            exITag.NotEditable = true;
            exITag.Attributes = list2.ToArray();
            return exITag;
        }

        /// <summary>
        /// Accepts text that starts with '&amp;', ends with ';' and contains a numeric character
        /// reference, such as "&amp;#160;". It returns an "mq:ch" tag holding that text as an
        /// untranslatable val. The caller makes the tag non-editable.
        /// </summary>
        private static bool tryResolveEntityReferenceAsITag(int index, string markupText, out ExITag resultingTag)
        {
            // The first and last character checks anchor the unanchored regex.
            if (markupText[0] == '&' && markupText[markupText.Length - 1] == ';' && xmlEntityRefRegex.IsMatch(markupText.ToString()))
            {
                resultingTag = new ExITag(ExITagType.OpenClose, index)
                {
                    Name = "mq:ch",
                    Attributes = new ExAttr[1] 
                    {
                        new ExAttr
                        {
                            Name = "val",
                            Value = markupText.ToString(),
                            TextHolderSegment = -1
                        }
                    }
                };
                return true;
            }
            resultingTag = null;
            return false;
        }

        /// <summary>
        /// Rebuilds segments from the edited sections, reparses the skeleton, fills in changed rows
        /// and writes the package. A missing target package is created from the stored project
        /// copy; an existing one is rebuilt in a temporary file and copied over. The whole run
        /// holds the static lock because it writes the shared fields.
        /// </summary>
        public override void ExportDocument(List<TranslatableSection> sections, ParagraphBasedDocumentExportInfo docExportInfo, ParagraphBasedConverterConfigBase pbconfing)
        {
            // One lock for all instances.
            lock (syncRootExport)
            {
            TransitConverterConfig config = pbconfing as TransitConverterConfig;
            progressListener = docExportInfo.ProgressListener;
            Dictionary<string, ExSegment[]> dictionary = new Dictionary<string, ExSegment[]>();
            // Without origdata.bin no segment gets an original, so every row counts as changed and
            // is rewritten.
            if (base.FileSystem.File.Exists(Path.Combine(docExportInfo.SkeletonStorageDir, "origdata.bin")))
            {
                dictionary = (Dictionary<string, ExSegment[]>)SerializationHelper.DeserializeBinary(typeof(Dictionary<string, ExSegment[]>), Path.Combine(docExportInfo.SkeletonStorageDir, "origdata.bin"));
            }
            // Collections are built in section order, with originals attached by part ID.
            createExCollections(sections, out var source, out var status, out var target, dictionary);
            if (docExportInfo == null || string.IsNullOrEmpty(docExportInfo.DocumentName))
            {
                throw new ArgumentNullException("docExportInfo");
            }
            // The last occurrence of any of the four package extensions marks the package part of
            // the target path. Example: "D:\out\job.txf\a.txt" finds ".txf" and gives the package
            // "D:\out\job.txf".
            int num = Math.Max(docExportInfo.TargetPath.LastIndexOf(".tpf", StringComparison.OrdinalIgnoreCase), Math.Max(docExportInfo.TargetPath.LastIndexOf(".txf", StringComparison.OrdinalIgnoreCase), Math.Max(docExportInfo.TargetPath.LastIndexOf(".ppf", StringComparison.OrdinalIgnoreCase), docExportInfo.TargetPath.LastIndexOf(".pxf", StringComparison.OrdinalIgnoreCase))));
            if (num == -1)
            {
                throw new ArgumentException("targetPath");
            }
            // The three letters after the dot.
            string tPFextension = docExportInfo.TargetPath.Substring(num + 1, 3);
            // "tpf" and "ppf" select transitNXT mode.
            transitNXT = tPFextension.ToLower(System.Globalization.CultureInfo.InvariantCulture) == "tpf" || tPFextension.ToLower(System.Globalization.CultureInfo.InvariantCulture) == "ppf";
            // The package copy is expected beside the skeleton folder; otherwise the first sibling
            // folder holding one is used.
            string text = Path.Combine(Path.GetDirectoryName(docExportInfo.SkeletonStorageDir), "transitproject.zip");
            if (!base.FileSystem.File.Exists(text))
            {
                // Picks the first sibling folder whose files include transitproject.zip.
                string text2 = (from d in base.FileSystem.Directory.GetDirectories(Path.GetDirectoryName(docExportInfo.SkeletonStorageDir))
                                where base.FileSystem.Directory.GetFiles(d).Contains(Path.Combine(d, "transitproject.zip"))
                                select d).FirstOrDefault((string d) => !string.IsNullOrEmpty(d));
                if (!string.IsNullOrEmpty(text2))
                {
                    text = Path.Combine(text2, "transitproject.zip");
                }
            }
            // The +5 skips the extension and the separator, leaving the document's inner path.
            // That path is matched against Parts[7] of the PRJ file entries. The separator is the one the import took (the
            // package controller joins with a backslash, which is not the system's separator under Mono).
            string text3 = docExportInfo.SourceFilePath.Substring(docExportInfo.SourceFilePath.LastIndexOf(transitNXT ? ".ppf" : ".pxf", StringComparison.OrdinalIgnoreCase) + 5);
            // Path of the skeleton written at import.
            string skeletonPath = Path.Combine(docExportInfo.SkeletonStorageDir, "doc.mrd");
            string path = docExportInfo.TargetPath.Substring(0, num + 4);
            documentName = docExportInfo.DocumentName;
            // The package copy and the skeleton are both required.
            if (!base.FileSystem.File.Exists(text) || !base.FileSystem.File.Exists(skeletonPath))
            {
                throw new ApplicationException("Cannot find source documents required for export. The files must have been tampered with. Export cannot continue.");
            }
            // Whether the target package already exists decides between creating and rebuilding,
            // and whether a failure deletes the output.
            bool num2 = base.FileSystem.File.Exists(path);
            ZipFile zipFile = null;
            try
            {
                progressListener.CurrentProgress = 0;
                // The budget is twice the skeleton size; half goes to reparsing it and half to
                // writing.
                progressListener.MaxProgress = (int)base.FileSystem.FileInfo.New(skeletonPath).Length * 2;
                using FileSystemStream fileSystemStream = base.FileSystem.File.OpenRead(text);
                zipFile = new ZipFile(fileSystemStream);
                ZipEntry zipEntry = null;
                List<ZipEntry> list = null;
                // The stored copy must still contain its PRJ entry.
                if (!getFfdAndPrjZipEntriesFromZip(zipFile, out list, out zipEntry))
                {
                    throw new TransitInvalidFileException("The source file is invalid, it must have been changed. Export cannot continue.");
                }
                // FFDs are collected again so their character replacements are available for
                // encoding.
                if (list != null && list.Count > 0)
                {
                    foreach (ZipEntry item in list)
                    {
                        ffdConfigFiles.Add(new TransitConfigFile(zipFile.GetInputStream(item), false));
                    }
                }
                TransitConfigFile transitConfigFile = new TransitConfigFile(zipFile.GetInputStream(zipEntry), true);
                TransitConfigFile.PRJFileItem pRJFileItem = null;
                // Finds the PRJ entry of this document by its inner path; it stays null if none
                // matches.
                foreach (TransitConfigFile.PRJFileItem item2 in transitConfigFile["Files"].Items)
                {
                    if (item2.Parts[7] == text3)
                    {
                        pRJFileItem = item2;
                        break;
                    }
                }
                // The skeleton is read as a target-side file of the current flavour.
                ITransitLanguageFile transitLanguageFile = null;
                if (!transitNXT)
                {
                    transitLanguageFile = new TransitPXFLanguageFile(documentName, config, sourceSide: false);
                }
                else
                {
                    transitLanguageFile = new TransitXmlLanguageFile(documentName, config, sourceSide: false);
                }
                // true marks the input as the skeleton written at import.
                transitLanguageFile.ParseFromStream(base.FileSystem.File.OpenRead(skeletonPath), true, progressListener, progressListener.MaxProgress / 2, base.FileSystem.FileInfo.New(skeletonPath).Length);
                // The FFD is picked by GUID as at import, so markupCharReplaces matches the one
                // used then.
                if (!transitNXT)
                {
                    foreach (TransitConfigFile ffdConfigFile in ffdConfigFiles)
                    {
                        if (ffdConfigFile.HasSection("FileVersion") && ffdConfigFile["FileVersion"].HasItemWithNotNullValue("GUID") && transitLanguageFile.FileFormatGuid == ffdConfigFile["FileVersion"]["GUID"].Value)
                        {
                            processFFDContent(ffdConfigFile);
                            hasValidFFD = true;
                            break;
                        }
                    }
                }
                // New package: only this document's Files item is kept. Both extract names map to
                // "_EXTR_" plus the target extension; other documents use the PRJ base name plus
                // the extension. Example: base "docs\a" and Destination "xyz" give "docs\a.xyz".
                if (!num2)
                {
                    string text4 = "";
                    string text5 = ".";
                    // The target extension comes from the Destination value for .pxf packages and
                    // from the mapped TargetLanguage otherwise.
                    text5 = ((!transitNXT) ? (text5 + transitConfigFile["Languages"]["Destination"].Value) : (text5 + TransitPackageLanguageExtensionHelper.MapTransitSpecificCultureIdToNxtLanguageFileExtension(transitConfigFile["Languages"]["TargetLanguage"].Value)));
                    // Both extract names lead to the same entry name.
                    if (docExportInfo.DocumentName == "Translation Extract")
                    {
                        text4 = "_EXTR_" + text5;
                    }
                    else if (docExportInfo.DocumentName == "_EXTR_")
                    {
                        text4 = "_EXTR_" + text5;
                    }
                    else
                    {
                        // Ordinary documents use their PRJ base name.
                        text4 = pRJFileItem.Parts[6] + text5;
                        // The new package lists only this document.
                        transitConfigFile["Files"].Items.Clear();
                        transitConfigFile["Files"].Items.Add(pRJFileItem);
                    }
                    // The PRJ is written first under its original entry name, and then the
                    // document.
                    fixPRJContentForExport(transitConfigFile);
                    // The folder of the package is created before the file.
                    base.FileSystem.Directory.CreateDirectory(Path.GetDirectoryName(path));
                    using FileSystemStream fileSystemStream2 = base.FileSystem.File.Create(path);
                    using ZipOutputStream zipOutputStream = new ZipOutputStream(fileSystemStream2);
                    // Zip64 is switched off for the written package.
                    zipOutputStream.UseZip64 = UseZip64.Off;
                    // The PRJ keeps its entry name from the stored copy.
                    zipOutputStream.PutNextEntry(new ZipEntry(zipEntry.Name));
                    transitConfigFile.WriteToStream(zipOutputStream);
                    // Fills the document entry and the progress's second half.
                    writeDocumentToTxfWithSegmentReplacement(transitLanguageFile, text4, zipOutputStream, source, target, status, progressListener.MaxProgress / 2, docExportInfo.LanguagePair, docExportInfo.UserNameInProject, config);
                }
                else
                {
                    // Existing package: its updated PRJ, its other entries and the new document go
                    // into a temporary zip, which then replaces the package.
                    string tempFileNameC = TempPathHelper.GetTempFileNameC();
                    ZipFile zipFile2 = null;
                    try
                    {
                        using (FileSystemStream fs = base.FileSystem.File.OpenRead(path))
                        {
                            try
                            {
                                // A target that is not a readable zip gets a specific error
                                // message.
                                zipFile2 = new ZipFile(fs);
                            }
                            catch (ZipException)
                            {
                                throw new Exception(RentaZoResourceManager.Instance.GetString("Transit.TXFExport.InvalidExistingTXF"));
                            }
                            ZipEntry zipEntry2 = null;
                            List<ZipEntry> list2 = null;
                            // The existing target must contain a PRJ entry.
                            if (!getFfdAndPrjZipEntriesFromZip(zipFile2, out list2, out zipEntry2))
                            {
                                throw new TransitInvalidFileException("The target file is not a valid TXF file, the document cannot be added to it.");
                            }
                            // The PRJ of the existing target is the one updated and written.
                            TransitConfigFile transitConfigFile2 = new TransitConfigFile(zipFile2.GetInputStream(zipEntry2), true);
                            string text6 = "";
                            string text7 = ".";
                            // The extension still comes from the stored copy's PRJ, not from the
                            // existing target's.
                            text7 = ((!transitNXT) ? (text7 + transitConfigFile["Languages"]["Destination"].Value) : (text7 + TransitPackageLanguageExtensionHelper.MapTransitSpecificCultureIdToNxtLanguageFileExtension(transitConfigFile["Languages"]["TargetLanguage"].Value)));
                            // Only "_EXTR_" maps to the extract name here; "Translation Extract"
                            // goes through the Files lookup.
                            if (docExportInfo.DocumentName == "_EXTR_")
                            {
                                text6 = "_EXTR_" + text7;
                            }
                            else
                            {
                                // Reuses the existing target's Files item with the same inner
                                // path, or adds the stored copy's item if there is none.
                                TransitConfigFile.PRJFileItem pRJFileItem2 = pRJFileItem;
                                bool flag = false;
                                // Files items are compared by their inner path.
                                foreach (TransitConfigFile.PRJFileItem item4 in transitConfigFile2["Files"].Items)
                                {
                                    if (item4.Parts[7] == pRJFileItem2.Parts[7])
                                    {
                                        pRJFileItem2 = item4;
                                        flag = true;
                                        break;
                                    }
                                }
                                // The entry name comes from the chosen item's base name.
                                text6 = pRJFileItem2.Parts[6] + text7;
                                if (!flag)
                                {
                                    transitConfigFile2["Files"].Items.Add(pRJFileItem2);
                                }
                            }
                            // The renumbered PRJ is written first, then the copied entries.
                            fixPRJContentForExport(transitConfigFile2);
                            using (FileSystemStream fs2 = base.FileSystem.File.Create(tempFileNameC))
                            {
                                using ZipOutputStream zipOutputStream2 = new ZipOutputStream(fs2);
                                zipOutputStream2.UseZip64 = UseZip64.Off;
                                // The PRJ keeps its entry name from the existing target.
                                zipOutputStream2.PutNextEntry(new ZipEntry(zipEntry2.Name));
                                transitConfigFile2.WriteToStream(zipOutputStream2);
                                // Copies the existing entries except the PRJ read above and the
                                // old copy of this document, which the new entry replaces.
                                foreach (ZipEntry item5 in zipFile2)
                                {
                                    // The document entry is matched by name, ignoring case.
                                    if (item5 != zipEntry2 && !item5.Name.Equals(text6, StringComparison.OrdinalIgnoreCase))
                                    {
                                        copyZipEntryToZipOutStream(item5, zipFile2, zipOutputStream2);
                                    }
                                }
                                // The new document entry goes last.
                                writeDocumentToTxfWithSegmentReplacement(transitLanguageFile, text6, zipOutputStream2, source, target, status, progressListener.MaxProgress / 2, docExportInfo.LanguagePair, docExportInfo.UserNameInProject, config);
                            }
                        }
                    }
                    finally
                    {
                        if (zipFile2 != null)
                        {
                            zipFile2.Close();
                        }
                    }
                    // Runs after the finally has closed the existing zip and the using blocks have
                    // closed both streams, so the target file is free to overwrite.
                    base.FileSystem.File.Copy(tempFileNameC, path, overwrite: true);
                }
            }
            catch (Exception innerException)
            {
                // For a new package, the output is deleted and any error from that is ignored. An
                // existing package was never written to directly, only the temporary file.
                if (!num2)
                {
                    try
                    {
                        base.FileSystem.File.Delete(docExportInfo.TargetPath);
                    }
                    catch
                    {
                    }
                }
                // Every failure comes out as one wrapped exception.
                throw new Exception("The export of the document failed. If the document was added to an existing TXF, the file is untouched.", innerException);
            }
            finally
            {
                if (zipFile != null)
                {
                    zipFile.Close();
                }
            }
            }
        }

        /// <summary>
        /// One source segment, target segment and status per section, in section order. A section
        /// whose target part ID is in originalData gets its imported source and target originals
        /// back.
        /// </summary>
        private void createExCollections(List<TranslatableSection> sections, out ExSegmentCollection source, out ExTranslationStatusCollection status, out ExSegmentCollection target, Dictionary<string, ExSegment[]> originalData)
        {
            source = new ExSegmentCollection();
            target = new ExSegmentCollection();
            status = new ExTranslationStatusCollection();
            foreach (TranslatableSection section in sections)
            {
                createExElements(section, out ExSegment source2, out ExTranslationSegmentStatus state, out ExSegment target2);
                // The target's first part ID is the key origdata.bin was written with.
                if (originalData.ContainsKey(target2.SegmentParts[0].PartID))
                {
                    ExSegment[] obj = originalData[target2.SegmentParts[0].PartID];
                    source2.original = obj[0];
                    target2.original = obj[1];
                }
                source.Add(source2);
                target.Add(target2);
                status.Add(state);
            }
        }

        /// <summary>
        /// Only the first meta entry of the section is read.
        /// </summary>
        private void createExElements(TranslatableSection section, out ExSegment source, out ExTranslationSegmentStatus state, out ExSegment target)
        {
            state = new ExTranslationSegmentStatus();
            // Lock state, match rate, maximum length and last-modified time come from that meta.
            state.Locked = section.MetaList[0].Locked;
            // The match rate is 0 unless an inserted match is set.
            state.MatchRate = (section.MetaList[0].InsertedMatchSet ? section.MetaList[0].InsertedMatch.MatchRate : 0);
            state.MaxLengthChars = section.MetaList[0].MaxLength;
            state.LastModifiedTime = new TimeStamp(section.MetaList[0].LastModified);
            // Row, source and target comments that are not deleted are joined with newlines into
            // one note.
            if (section.MetaList[0].AllComments != null)
            {
                List<CommentEntry> list = section.MetaList[0].AllComments.ToList().FindAll((CommentEntry x) => (x.AppliesTo == CommentAppliesTo.Row || x.AppliesTo == CommentAppliesTo.Source || x.AppliesTo == CommentAppliesTo.Target) && !x.IsDeleted);
                List<string> list2 = new List<string>();
                foreach (CommentEntry item in list)
                {
                    list2.Add(item.Text);
                }
                // Joined with the environment's newline.
                state.Note = string.Join(Environment.NewLine, list2.ToArray());
            }

            // 5000 is the only state that sets ProofRead; createTranslatableSection maps
            // Reviewer1Confirmed back to 5000 or 3000 by this flag.
            state.ProofRead = (section.MetaList[0].TranslationState == 5000);
            // 2000 and 7000 both become PartiallyEdited, and 3000 and 5000 both become
            // Reviewer1Confirmed; any other value throws.
            switch (section.MetaList[0].TranslationState)
            {
                case 0:
                    state.TranslationState = ExTranslationState.NotStarted;
                    break;
                case 1000:
                    state.TranslationState = ExTranslationState.Translated;
                    break;
                case 2000:
                case 7000:
                    state.TranslationState = ExTranslationState.PartiallyEdited;
                    break;
                case 3200:
                    state.TranslationState = ExTranslationState.ProofreadByPM;
                    break;
                case 3000:
                case 5000:
                    state.TranslationState = ExTranslationState.Reviewer1Confirmed;
                    break;
                case 4000:
                    state.TranslationState = ExTranslationState.Reserved;
                    break;
                case 6000:
                    state.TranslationState = ExTranslationState.FinalizedBySegmentation;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Both sides are built with the same part labels.
            source = createExSegment(section.Source, section.MetaList[0].PartLabels);
            target = createExSegment(section.Target, section.MetaList[0].PartLabels);
        }

        /// <summary>
        /// Rebuilds a segment from section characters. The last label becomes the final part tag;
        /// the other labels are used in order for the structural tags, each inserted before the
        /// final part tag. Example: labels [3, 4, 5] give "L5" at the end and "L3", "L4" at the
        /// structural breaks.
        /// </summary>
        private ExSegment createExSegment(SectionText sectionText, IList<int> partLabels)
        {
            List<int> list = new List<int>();
            list.AddRange(partLabels);
            // The segment starts with the final part tag, which stays last.
            ExSegment exSegment = new ExSegment("L" + list[list.Count - 1]);
            list.RemoveAt(list.Count - 1);
            foreach (SectionChar @char in sectionText.Chars)
            {
                // Each structural tag uses up the next label.
                if (@char.IsStructuralTag)
                {
                    List<ExTag> list2 = new List<ExTag>(exSegment.Tags);
                    // Inserted just before the final part tag.
                    list2.Insert(list2.Count - 1, new ExSegmentPart("L" + list[0])
                    {
                        pos = exSegment.Text.Length
                    });
                    exSegment.Tags = list2;
                    list.RemoveAt(0);
                    continue;
                }
                // Inline tags are placed at the current text length, before the final part tag.
                if (@char.ITag != null)
                {
                    // The Open type here is replaced by the switch below.
                    ExITag t = new ExITag(ExITagType.Open, exSegment.Text.Length);
                    t.Name = @char.ITag.Name;
                    switch (@char.ITag.TagType)
                    {
                        case SectionTag.Types.Open:
                            t.Type = ExITagType.Open;
                            break;
                        case SectionTag.Types.Close:
                            t.Type = ExITagType.Close;
                            break;
                        case SectionTag.Types.Empty:
                            t.Type = ExITagType.OpenClose;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                    List<ExAttr> list3 = new List<ExAttr>();
                    foreach (SectionAttribute attribute in @char.ITag.Attributes)
                    {
                        string text = attribute.Name;
                        // The "t"/"n" prefix added at import is removed, so "tval1" becomes
                        // "val1".
                        if (TagValAttRegexExport.IsMatch(text))
                        {
                            text = text.Substring(1);
                        }
                        list3.Add(new ExAttr
                        {
                            Name = text,
                            Value = attribute.Value
                        });
                    }
                    t.Attributes = list3.ToArray();
                    List<ExTag> list4 = new List<ExTag>(exSegment.Tags);
                    // Kept in front of the final part tag.
                    list4.Insert(list4.Count - 1, t);
                    exSegment.Tags = list4;
                    continue;
                }
                // A character entry must carry a character.
                if (!@char.Char.HasValue)
                {
                    throw new ArgumentException();
                }
                // The character is appended with its bold, italic and underline flags.
                exSegment.InsertString2(exSegment.Text.Length, exSegment.Tags.Count - 2, @char.Char.ToString(), @char.FmtBold, @char.FmtItalic, @char.FmtUnderline);
            }
            // Labels left over mean the structural tags did not match the label list.
            if (list.Count != 0)
            {
                throw new Exception("Something went wrong in the export conversion.");
            }
            return exSegment;
        }

        /// <summary>
        /// Inverse of decodeCharReplacesInText, also lazy. '&amp;' is encoded first, so any '&amp;'
        /// that the second pass inserts as part of a key is not encoded again. A character that
        /// starts a named entity is left alone. Each replacement yields its position and key
        /// length; callers move later tags right by length - 1.
        /// </summary>
        private IEnumerable<KeyValuePair<int, int>> encodeCharReplacesInSegmentText(BridarixStringBuilder text)
        {
            if (transitNXT)
            {
                throw new ApplicationException("No character encoding is necessary for Transit NXT.");
            }
            // Finds the key that stands for '&', if any.
            string ampRule = null;
            foreach (KeyValuePair<string, char> markupCharReplace in markupCharReplaces)
            {
                if (markupCharReplace.Value == '&')
                {
                    ampRule = markupCharReplace.Key;
                }
            }
            int index3 = -1;
            int actpos = 0;
            // With no key for '&', ampersands stay as they are.
            if (ampRule != null)
            {
                // Searching continues after the inserted key, so the same '&' is never handled
                // twice.
                while (actpos < text.Length && (index3 = text.IndexOf('&', actpos)) != -1)
                {
                    // An '&' that already starts something like "&amp;" is skipped.
                    if (markupCharNonUnicode != null)
                    {
                        Match match = markupCharNonUnicode.Match(text.ToString(index3));
                        if (match != null && match.Success && match.Index == 0)
                        {
                            actpos = index3 + 1;
                            continue;
                        }
                    }
                    // Replaces the '&' with its key.
                    text.Remove(index3, 1);
                    text.Insert(index3, ampRule);
                    actpos = index3 + ampRule.Length;
                    yield return new KeyValuePair<int, int>(index3, ampRule.Length);
                }
            }
            // The remaining characters are each searched from the start of the text.
            foreach (KeyValuePair<string, char> kv in markupCharReplaces)
            {
                if (kv.Value != '&')
                {
                    actpos = 0;
                    // Searching again continues after the inserted key.
                    while (actpos < text.Length && (index3 = text.IndexOf(kv.Value, actpos)) != -1)
                    {
                        if (markupCharNonUnicode != null)
                        {
                            Match match2 = markupCharNonUnicode.Match(text.ToString(index3));
                            if (match2 != null && match2.Success && match2.Index == 0)
                            {
                                actpos = index3 + 1;
                                continue;
                            }
                        }
                        text.Remove(index3, 1);
                        text.Insert(index3, kv.Key);
                        actpos = index3 + kv.Key.Length;
                        yield return new KeyValuePair<int, int>(index3, kv.Key.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Readies one target segment for writing. Translatable attribute values are taken back
        /// from their text segments, which are then removed from all three collections. For .pxf
        /// packages the segment is rendered as raw text with encoded characters and markup in place
        /// of its tags.
        /// </summary>
        private void processSegmentPairForExport(ExSegmentCollection sourceColl, ExSegmentCollection targetColl, ExTranslationStatusCollection statusColl, int idx, TransitConverterConfig config)
        {
            ExSegment exSegment = targetColl[idx];
            ExSegment exSegment2 = sourceColl[idx];
            // The segment may have no inline tags.
            if (exSegment.ITags != null)
            {
                List<int> list = new List<int>();
                ExITag[] iTags = exSegment.ITags;
                foreach (ExITag exITag in iTags)
                {
                    if (exITag.Attributes == null)
                    {
                        continue;
                    }
                    ExAttr[] attributes = exITag.Attributes;
                    foreach (ExAttr exAttr in attributes)
                    {
                        // Holders are offsets from this segment's index in the collections.
                        if (exAttr.TextHolderSegment > 0)
                        {
                            // The value is rebuilt around the attribute segment's text from the
                            // last part ID, split at its first '|': the part after '|' is
                            // appended, and the part before it, minus its first two characters, is
                            // prepended. The ID must contain a '|'.
                            exAttr.Value = targetColl[idx + exAttr.TextHolderSegment].Text;
                            // The last part ID of the attribute segment carries the text placed
                            // around the value.
                            string partID = targetColl[idx + exAttr.TextHolderSegment].SegmentParts[targetColl[idx + exAttr.TextHolderSegment].SegmentParts.Length - 1].PartID;
                            exAttr.Value += partID.Substring(partID.IndexOf('|') + 1);
                            partID = partID.Remove(partID.IndexOf('|'));
                            // The first two characters of the part before '|' are dropped.
                            exAttr.Value = partID.Substring(2) + exAttr.Value;
                            list.Add(idx + exAttr.TextHolderSegment);
                            exAttr.TextHolderSegment = -1;
                        }
                    }
                }
                // Removing in descending order keeps the lower indexes valid.
                list.Sort();
                // All three collections lose the same indexes.
                for (int j = list.Count - 1; j >= 0; j--)
                {
                    sourceColl.RemoveAt(list[j]);
                    targetColl.RemoveAt(list[j]);
                    statusColl.RemoveAt(list[j]);
                }
            }
            // Raw-text rendering applies only to .pxf packages; transitNXT segments keep their
            // tags for the XML writer.
            if (!transitNXT)
            {
                BridarixStringBuilder bridarixStringBuilder = new BridarixStringBuilder();
                bool flag = false;
                bool flag2 = false;
                bool flag3 = false;
                bool fmtBold = false;
                bool fmtItalic = false;
                bool fmtUnderline = false;
                bool fmtSpell = false;
                bool fmtGrammar = false;
                // The formatting strings, empty by default, are appended where runs begin and end,
                // and everything appended passes through the encoding below.
                for (int k = 0; k < exSegment.Text.Length; k++)
                {
                    exSegment.GetFormattingAtPos(k, out fmtBold, out fmtItalic, out fmtUnderline, out fmtSpell, out fmtGrammar);
                    // flag3, flag2 and flag track the bold, italic and underline state of the
                    // previous character.
                    if (!flag3 && fmtBold)
                    {
                        bridarixStringBuilder.Append(cfBoldExportBeginMarkup);
                    }
                    if (flag3 && !fmtBold)
                    {
                        bridarixStringBuilder.Append(cfBoldExportEndMarkup);
                    }
                    if (!flag2 && fmtItalic)
                    {
                        bridarixStringBuilder.Append(cfItalicExportBeginMarkup);
                    }
                    if (flag2 && !fmtItalic)
                    {
                        bridarixStringBuilder.Append(cfItalicExportEndMarkup);
                    }
                    if (!flag && fmtUnderline)
                    {
                        bridarixStringBuilder.Append(cfUnderlineExportBeginMarkup);
                    }
                    if (flag && !fmtUnderline)
                    {
                        bridarixStringBuilder.Append(cfUnderlineExportEndMarkup);
                    }
                    // The current state becomes the previous one for the next character.
                    flag3 = fmtBold;
                    flag2 = fmtItalic;
                    flag = fmtUnderline;
                    bridarixStringBuilder.Append(exSegment.Text[k]);
                }
                // Runs still open at the end of the text are closed.
                if (flag3)
                {
                    bridarixStringBuilder.Append(cfBoldExportEndMarkup);
                }
                if (flag2)
                {
                    bridarixStringBuilder.Append(cfItalicExportEndMarkup);
                }
                if (flag)
                {
                    bridarixStringBuilder.Append(cfUnderlineExportEndMarkup);
                }
                // Example: '&' at position 3 replaced by a 5-character key moves the tags after 3
                // right by 4.
                foreach (KeyValuePair<int, int> item2 in encodeCharReplacesInSegmentText(bridarixStringBuilder))
                {
                    foreach (ExTag tag in exSegment.Tags)
                    {
                        if (tag.pos > item2.Key)
                        {
                            tag.pos += item2.Value - 1;
                        }
                    }
                }
                // Tags are inserted from last to first, so each insertion leaves the positions of
                // earlier tags valid.
                for (int num = exSegment.ITags.Length - 1; num >= 0; num--)
                {
                    // For "st:it" and "mq:ch" tags, the attribute values written one after another
                    // are the original markup text.
                    if (exSegment.ITags[num].Name == "st:it" || exSegment.ITags[num].Name == "mq:ch")
                    {
                        string text = "";
                        ExAttr[] attributes2 = exSegment.ITags[num].Attributes;
                        foreach (ExAttr exAttr2 in attributes2)
                        {
                            // Values are written raw unless XML mode is on; tab and newline values
                            // are always raw, so they come back as the original whitespace.
                            if (!config.ImportTreatMarkupAsXML || exAttr2.Value == "\t" || newLineRegex.IsMatch(exAttr2.Value))
                            {
                                text += exAttr2.Value;
                                continue;
                            }
                            BridarixStringBuilder text2 = new BridarixStringBuilder(exAttr2.Value);
                            foreach (KeyValuePair<int, int> item3 in encodeCharReplacesInSegmentText(text2))
                            {
                            }
                            text += text2;
                        }
                        // The markup text is put back at the tag's position.
                        bridarixStringBuilder.Insert(exSegment.ITags[num].pos, text);
                        continue;
                    }
                    // Other tags are rendered as XML: "</b>" for Close, `<br x="1"/>` for
                    // OpenClose, an attribute without a value as its bare name.
                    string markupAsText = "<" + ((exSegment.ITags[num].Type == ExITagType.Close) ? "/" : "") + exSegment.ITags[num].Name;
                    if (exSegment.ITags[num].Attributes != null)
                    {
                        ExAttr[] attributes3 = exSegment.ITags[num].Attributes;
                        foreach (ExAttr exAttr3 in attributes3)
                        {
                            // Attributes without a value are written as a bare name.
                            if (exAttr3.Value == null)
                            {
                                markupAsText = markupAsText + " " + exAttr3.Name;
                                continue;
                            }
                            markupAsText = markupAsText + " " + exAttr3.Name + "=\"";
                            BridarixStringBuilder text3 = new BridarixStringBuilder(exAttr3.Value);
                            foreach (KeyValuePair<int, int> item4 in encodeCharReplacesInSegmentText(text3))
                            {
                            }
                            markupAsText += text3;
                            markupAsText += "\"";
                        }
                    }
                    // The slash before '>' marks an OpenClose tag.
                    markupAsText += ((exSegment.ITags[num].Type == ExITagType.OpenClose) ? "/" : "") + ">";
                    bridarixStringBuilder.Insert(exSegment.ITags[num].pos, markupAsText);
                }
                // The rendered text replaces the segment text.
                exSegment.resetText(bridarixStringBuilder.ToString());
                // After rendering, only the first part tag is kept, at the end of the new text,
                // and character formatting is dropped.
                ExSegmentPart segmentPart = exSegment.SegmentParts[0];
                exSegment.Tags = new List<ExTag>();
                segmentPart.pos = exSegment.Text.Length;
                exSegment.AddTag(segmentPart);
                exSegment.CharFormats = new ExCharFormat[0];
            }
        }

        /// <summary>
        /// Renumbers the Files items as File1, File2, ... in list order and marks the project as an
        /// exchange. The current UTC time is written as yyyyMMdd and HHmmss, and no new working
        /// folder is asked for.
        /// </summary>
        private void fixPRJContentForExport(TransitConfigFile prjContent)
        {
            // Numbers follow the current list order, counting from 1.
            for (int i = 0; i < prjContent["Files"].Items.Count; i++)
            {
                (prjContent["Files"].Items[i] as TransitConfigFile.PRJFileItem).Parts[0] = "File" + (i + 1);
            }
            // The Exchange section and its items are created when missing.
            TransitConfigFile.ConfigSection configSection = prjContent.EnsureHasItemAndGet("Exchange");
            configSection.EnsureHasItemAndGet("IsExchange").Value = "1";
            DateTime dateTime = DateTime.Now.ToUniversalTime();
            // Zero-padding keeps fixed widths: 9:05:07 gives the time "090507".
            configSection.EnsureHasItemAndGet("ExchangeDate").Value = dateTime.Year + dateTime.Month.ToString("00") + dateTime.Day.ToString("00");
            configSection.EnsureHasItemAndGet("ExchangeTime").Value = dateTime.Hour.ToString("00") + dateTime.Minute.ToString("00") + dateTime.Second.ToString("00");
            configSection.EnsureHasItemAndGet("PromptForNewWorkingDir").Value = "0";
        }

        /// <summary>
        /// Walks the skeleton's rows in order and pairs each with the export segment of the same
        /// label. Rows that changed are rewritten with new content and status entries; unchanged
        /// target rows are left as parsed. The document entry is then written, and the progress
        /// share is split between the loop and the final write.
        /// </summary>
        private void writeDocumentToTxfWithSegmentReplacement(ITransitLanguageFile mrdLangFile, string documentName, ZipOutputStream txfZipOutStream, ExSegmentCollection sourceColl, ExSegmentCollection targetColl, ExTranslationStatusCollection statusColl, int progressForWholePhase, LanguagePair langPair, string userNameInProject, TransitConverterConfig config)
        {
            // Half of the share goes to the loop and half to WriteToExport.
            double currentProgress = progressListener.CurrentProgress;
            double num = (double)progressForWholePhase / 2.0;
            // The step per row is based on the number of exported segments.
            double num2 = num / (double)targetColl.Count;
            LanguageFilePXFEntryList languageFilePXFEntryList = null;
            bool flag = false;
            // num3 is a cursor into the export collections that moves forward across rows.
            int num3 = -1;
            for (int i = 0; i < mrdLangFile.SegmentDataCount; i++)
            {
                SegmentData segmentData = mrdLangFile[i];
                currentProgress += num2;
                progressListener.CurrentProgress = (int)currentProgress;

                // Rows that were not imported (read-only) or labelled "L-1" are kept as they are.
                if (segmentData.Readonly || segmentData.ImportedAsLabel == "L-1")
                {
                    continue;
                }
                // The text of a joined run lives in its starter, so in-between and ender rows are
                // emptied. If the starter was rewritten in this run, they also get copies of its
                // entries with the status raised by 32 for in-between and 64 for the ender. Since
                // the starter already has +32, that gives +64 and +96.
                if (segmentData.VirtualSegmentJoin == SegmentData.VirtualSegmentJoinStatus.InBetweenJoined || segmentData.VirtualSegmentJoin == SegmentData.VirtualSegmentJoinStatus.JoinEnder)
                {
                    // Entries are copied only when the starter was rewritten in this run.
                    if (flag)
                    {
                        if (languageFilePXFEntryList == null)
                        {
                            throw new ApplicationException("Virtual joined segments without join starter segment.");
                        }
                        segmentData.Items = new LanguageFilePXFEntryList();
                        foreach (LanguageFilePXFEntry item in languageFilePXFEntryList)
                        {
                            segmentData.Items.Add(item.Clone());
                        }
                        foreach (LanguageFilePXFEntry item2 in segmentData.Items)
                        {
                            if (item2.ItemType == LanguageFilePXFEntry.Type.Status)
                            {
                                // Raises the copied status by 32 or 64.
                                item2.ControlChar += ((segmentData.VirtualSegmentJoin == SegmentData.VirtualSegmentJoinStatus.InBetweenJoined) ? 32 : 64);
                            }
                        }
                    }
                    // Joined rows are emptied whether or not the starter was rewritten.
                    segmentData.Content = new BridarixStringBuilder();
                    continue;
                }
                // flag is reset here and set again below only for a starter.
                flag = false;
                ExTranslationSegmentStatus exTranslationSegmentStatus;
                ExSegment exSegment;
                ExSegment exSegment2;
                // Entries whose first part ID starts with "-1|" are skipped.
                do
                {
                    num3++;
                    exTranslationSegmentStatus = statusColl[num3];
                    exSegment = sourceColl[num3];
                    exSegment2 = targetColl[num3];
                }
                while (exSegment2.SegmentParts[0].PartID.StartsWith("-1|"));
                // If the next entry's label differs, the whole collection is searched and the
                // cursor jumps to the match; a missing label throws.
                if (exSegment2.SegmentParts[0].PartID != segmentData.ImportedAsLabel)
                {
                    bool flag2 = false;
                    for (int j = 0; j < targetColl.Count; j++)
                    {
                        if (targetColl[j].SegmentParts[0].PartID == segmentData.ImportedAsLabel)
                        {
                            num3 = j;
                            exTranslationSegmentStatus = statusColl[num3];
                            exSegment = sourceColl[num3];
                            exSegment2 = targetColl[num3];
                            flag2 = true;
                            break;
                        }
                    }
                    if (!flag2)
                    {
                        throw new ApplicationException("Segment label in the MRD and in the export document mismatches.");
                    }
                }
                // Unchanged means the same state, proofread flag and comment, and target text and
                // translatable attributes equal to their originals. Such target-side rows are left
                // untouched.
                if (segmentData.Status.TranslationState == exTranslationSegmentStatus.TranslationState && segmentData.Status.ProofRead == exTranslationSegmentStatus.ProofRead && !rowCommentHaveChanged(segmentData.Status.Note, exTranslationSegmentStatus.Note) && segmentsEqualConsideringTranslatableAttributes(targetColl, num3, langPair) && !mrdLangFile.SourceSide)
                {
                    continue;
                }
                // Only changed rows are rendered, which also removes their attribute segments from
                // the collections.
                processSegmentPairForExport(sourceColl, targetColl, statusColl, num3, config);
                // The values given here are only defaults for missing entries; the switch below
                // sets the real values.
                segmentData.MakeSureHasItem(LanguageFilePXFEntry.Type.Status, 59650);
                segmentData.MakeSureHasItem(LanguageFilePXFEntry.Type.EdittedBy, 59904);
                segmentData.MakeSureHasItem(LanguageFilePXFEntry.Type.MatchRate, 60160);
                // Match rates up to 99 get a penalty entry when they differ from the skeleton's;
                // rates of 100 and above drop it.
                if (exTranslationSegmentStatus.MatchRate <= 99)
                {
                    if (segmentData.Status.MatchRate != exTranslationSegmentStatus.MatchRate)
                    {
                        segmentData.MakeSureHasItem(LanguageFilePXFEntry.Type.PenaltyCause, 60417);
                    }
                }
                else
                {
                    segmentData.RemoveIfHasItem(LanguageFilePXFEntry.Type.PenaltyCause);
                }
                // A comment entry is added only when there is a note.
                if (!string.IsNullOrEmpty(exTranslationSegmentStatus.Note))
                {
                    segmentData.MakeSureHasItem(LanguageFilePXFEntry.Type.Comment, 61185);
                }
                segmentData.MakeSureHasItem(LanguageFilePXFEntry.Type.Touched, 61187);
                segmentData.MakeSureHasItem(LanguageFilePXFEntry.Type.SegmDate, 61188);
                segmentData.MakeSureHasItem(LanguageFilePXFEntry.Type.SegmTime, 61189);
                segmentData.MakeSureHasItem(LanguageFilePXFEntry.Type.SegmUsername, 61190);
                // A starter's entry list is kept for the joined rows that follow.
                if (segmentData.VirtualSegmentJoin == SegmentData.VirtualSegmentJoinStatus.JoinStarter)
                {
                    languageFilePXFEntryList = segmentData.Items;
                    flag = true;
                }
                else
                {
                    languageFilePXFEntryList = null;
                }
                // The row's content is the rendered target text.
                segmentData.Content = new BridarixStringBuilder(exSegment2.Text);
                segmentData.Segment = exSegment2;
                segmentData.Editted = true;
                // Each entry's value is refreshed from the export status.
                for (int k = 0; k < segmentData.Items.Count; k++)
                {
                    LanguageFilePXFEntry languageFilePXFEntry = segmentData.Items[k];
                    switch (languageFilePXFEntry.ItemType)
                    {
                        case LanguageFilePXFEntry.Type.Status:
                        {
                            // The status value is a base for the state plus the join offset: 0, 32
                            // for a starter, 64 in between, 96 for an ender. Example: Translated
                            // on an in-between row gives 59656 + 64 = 59720. States not handled
                            // here keep their previous value.
                            int num4 = 0;
                            if (segmentData.VirtualSegmentJoin == SegmentData.VirtualSegmentJoinStatus.JoinStarter)
                            {
                                num4 = 32;
                            }
                            else if (segmentData.VirtualSegmentJoin == SegmentData.VirtualSegmentJoinStatus.InBetweenJoined)
                            {
                                num4 = 64;
                            }
                            else if (segmentData.VirtualSegmentJoin == SegmentData.VirtualSegmentJoinStatus.JoinEnder)
                            {
                                num4 = 96;
                            }
                            // NotStarted and PartiallyEdited share one base.
                            if (exTranslationSegmentStatus.TranslationState == ExTranslationState.NotStarted || exTranslationSegmentStatus.TranslationState == ExTranslationState.PartiallyEdited)
                            {
                                languageFilePXFEntry.ControlChar = 59650 + num4;
                            }
                            else if (exTranslationSegmentStatus.TranslationState == ExTranslationState.Translated)
                            {
                                languageFilePXFEntry.ControlChar = 59656 + num4;
                            }
                            else if (exTranslationSegmentStatus.TranslationState == ExTranslationState.Reviewer1Confirmed && !exTranslationSegmentStatus.ProofRead)
                            {
                                languageFilePXFEntry.ControlChar = 59658 + num4;
                            }
                            else if (exTranslationSegmentStatus.TranslationState == ExTranslationState.ProofreadByPM)
                            {
                                // ProofreadByPM is written as the status chosen in
                                // ExportReviewer1ConfirmedTransitStatus; Reviewer1Confirmed with
                                // ProofRead uses ExportReviewer2ConfirmedTransitStatus.
                                switch (config.ExportReviewer1ConfirmedTransitStatus)
                                {
                                    case TransitConverterConfig.TransitSegmentStatus.SpellChecked:
                                        languageFilePXFEntry.ControlChar = 59660 + num4;
                                        break;
                                    case TransitConverterConfig.TransitSegmentStatus.Checked1:
                                        languageFilePXFEntry.ControlChar = 59662 + num4;
                                        break;
                                    case TransitConverterConfig.TransitSegmentStatus.Checked2:
                                        languageFilePXFEntry.ControlChar = 59663 + num4;
                                        break;
                                }
                            }
                            else if (exTranslationSegmentStatus.TranslationState == ExTranslationState.Reviewer1Confirmed && exTranslationSegmentStatus.ProofRead)
                            {
                                // The three choices map to the same values as in the case above.
                                switch (config.ExportReviewer2ConfirmedTransitStatus)
                                {
                                    case TransitConverterConfig.TransitSegmentStatus.SpellChecked:
                                        languageFilePXFEntry.ControlChar = 59660 + num4;
                                        break;
                                    case TransitConverterConfig.TransitSegmentStatus.Checked1:
                                        languageFilePXFEntry.ControlChar = 59662 + num4;
                                        break;
                                    case TransitConverterConfig.TransitSegmentStatus.Checked2:
                                        languageFilePXFEntry.ControlChar = 59663 + num4;
                                        break;
                                }
                            }

                            break;
                        }
                        // The value depends on the state and the match rate; combinations not
                        // listed keep their previous value.
                        case LanguageFilePXFEntry.Type.EdittedBy:
                            if (exTranslationSegmentStatus.TranslationState == ExTranslationState.NotStarted || exTranslationSegmentStatus.TranslationState == ExTranslationState.PartiallyEdited)
                            {
                                languageFilePXFEntry.ControlChar = 59904;
                            }
                            else if ((exTranslationSegmentStatus.TranslationState == ExTranslationState.Translated && exTranslationSegmentStatus.MatchRate > 0) || (exTranslationSegmentStatus.TranslationState == ExTranslationState.Reviewer1Confirmed && segmentData.EdittedByFieldPretrans))
                            {
                                languageFilePXFEntry.ControlChar = 59905;
                            }
                            else if (exTranslationSegmentStatus.MatchRate == 0 && exTranslationSegmentStatus.TranslationState == ExTranslationState.Reviewer1Confirmed)
                            {
                                languageFilePXFEntry.ControlChar = 59906;
                            }
                            else if (exTranslationSegmentStatus.MatchRate != 0 && exTranslationSegmentStatus.TranslationState == ExTranslationState.Reviewer1Confirmed)
                            {
                                languageFilePXFEntry.ControlChar = 59907;
                            }
                            break;
                        case LanguageFilePXFEntry.Type.MatchRate:
                        {
                            // The base plus the rate, so 85 gives 60245. 101 is written as 100
                            // when ExportContextAs100Match is set.
                            int num5 = exTranslationSegmentStatus.MatchRate;
                            if (num5 == 101 && config.ExportContextAs100Match)
                            {
                                num5 = 100;
                            }
                            languageFilePXFEntry.ControlChar = 60160 + num5;
                            break;
                        }
                        // Only a rate that differs from the skeleton's changes the cause: 95-99,
                        // 80-94, or any other rate.
                        case LanguageFilePXFEntry.Type.PenaltyCause:
                            if (segmentData.Status.MatchRate != exTranslationSegmentStatus.MatchRate)
                            {
                                if (exTranslationSegmentStatus.MatchRate >= 95 && exTranslationSegmentStatus.MatchRate <= 99)
                                {
                                    languageFilePXFEntry.ControlChar = 60417;
                                }
                                else if (exTranslationSegmentStatus.MatchRate >= 80 && exTranslationSegmentStatus.MatchRate <= 94)
                                {
                                    languageFilePXFEntry.ControlChar = 60418;
                                }
                                else
                                {
                                    languageFilePXFEntry.ControlChar = 60419;
                                }
                            }
                            break;
                        // A null note is written as empty text.
                        case LanguageFilePXFEntry.Type.Comment:
                            languageFilePXFEntry.Content = new BridarixStringBuilder(exTranslationSegmentStatus.Note ?? "");
                            break;
                        case LanguageFilePXFEntry.Type.Touched:
                            languageFilePXFEntry.Content = new BridarixStringBuilder("1");
                            break;
                        // Date and time are written from the segment's last-modified time in UTC.
                        case LanguageFilePXFEntry.Type.SegmDate:
                        {
                            DateTime dateTime2 = exTranslationSegmentStatus.LastModifiedTime.AsUtcDateTime();
                            languageFilePXFEntry.Content = new BridarixStringBuilder(dateTime2.Year + dateTime2.Month.ToString("00") + dateTime2.Day.ToString("00"));
                            break;
                        }
                        case LanguageFilePXFEntry.Type.SegmTime:
                        {
                            DateTime dateTime = exTranslationSegmentStatus.LastModifiedTime.AsUtcDateTime();
                            languageFilePXFEntry.Content = new BridarixStringBuilder(dateTime.Hour.ToString("00") + dateTime.Minute.ToString("00") + dateTime.Second.ToString("00"));
                            break;
                        }
                        case LanguageFilePXFEntry.Type.SegmUsername:
                            languageFilePXFEntry.Content = new BridarixStringBuilder(userNameInProject);
                            break;
                    }
                }
            }
            // The entry name is the parameter documentName, not the field of the same name.
            txfZipOutStream.PutNextEntry(new ZipEntry(documentName));
            mrdLangFile.WriteToExport(txfZipOutStream, progressListener, (int)num);
        }

        /// <summary>
        /// Null and empty comments count as equal; otherwise the texts are compared exactly.
        /// </summary>
        private bool rowCommentHaveChanged(string comment1, string comment2)
        {
            // Changed if exactly one of the two is empty.
            if (string.IsNullOrEmpty(comment1) != string.IsNullOrEmpty(comment2))
            {
                return true;
            }
            if (string.IsNullOrEmpty(comment1))
            {
                return false;
            }
            return comment1 != comment2;
        }

        /// <summary>
        /// True only when the target segment and each of its translatable attribute segments equal
        /// their imported originals. A missing original counts as a change.
        /// </summary>
        private bool segmentsEqualConsideringTranslatableAttributes(ExSegmentCollection targetColl, int segmIndex, LanguagePair langPair)
        {
            ExSegment exSegment = targetColl[segmIndex];
            // Without an original there is nothing to compare, so the row counts as changed.
            if (exSegment.original == null)
            {
                return false;
            }
            // The segment is compared with the original's filter-compatible form, using the target
            // language code.
            if (!ExSegment.EqualWithOptions(exSegment, exSegment.original.GetFilterCompatibileForm(false), true, true, true, true, langPair.Target.LangCode))
            {
                return false;
            }
            // Attribute segments are checked only when both the segment and its original have
            // inline tags.
            if (exSegment.ITags != null && exSegment.original.ITags != null)
            {
                ExITag[] iTags = exSegment.ITags;
                foreach (ExITag exITag in iTags)
                {
                    if (exITag.Attributes == null)
                    {
                        continue;
                    }
                    ExAttr[] attributes = exITag.Attributes;
                    foreach (ExAttr exAttr in attributes)
                    {
                        // Holders point forward from the segment's index in the same collection.
                        if (exAttr.TextHolderSegment > 0)
                        {
                            if (targetColl[segmIndex + exAttr.TextHolderSegment].original == null)
                            {
                                return false;
                            }
                            if (!ExSegment.EqualWithOptions(targetColl[segmIndex + exAttr.TextHolderSegment], targetColl[segmIndex + exAttr.TextHolderSegment].original, true, true, true, true, langPair.Target.LangCode))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The loop reads Count on every pass because createTranslatableSection removes each
        /// section's attribute segments, which sit just after their main segment. After that
        /// removal, index i+1 is the next main segment.
        /// </summary>
        private static List<TranslatableSection> createTranslatableSections(ExSegmentCollection exSources, ExTranslationStatusCollection exStatuses, ExSegmentCollection exTargets)
        {
            List<TranslatableSection> list = new List<TranslatableSection>();
            // Count is read again on every pass.
            for (int i = 0; i < exSources.Count; i++)
            {
                list.Add(createTranslatableSection(exSources[i], exStatuses[i], exTargets[i], i, exSources, exStatuses, exTargets));
            }
            return list;
        }

        /// <summary>
        /// Converts one row into a section. Source conversion collects the part labels and the
        /// holder indexes; target conversion pairs its translatable attributes with the source's.
        /// Whitespace, lock, note, context, match rate, maximum length, state and authorship go
        /// into the meta.
        /// </summary>
        private static TranslatableSection createTranslatableSection(ExSegment source, ExTranslationSegmentStatus status, ExSegment target, int index, ExSegmentCollection exSources, ExTranslationStatusCollection exStatuses, ExSegmentCollection exTargets)
        {
            List<int> list = new List<int>();
            TranslatableAttributeMap translatableAttributeMap = new TranslatableAttributeMap();
            // The source side records which collection indexes hold attribute text.
            SectionText sourceText = ConvertExSegment2SecText(source, isSource: true, list, index, exSources, translatableAttributeMap);
            // The target side writes no labels and only tries to pair attributes.
            SectionText targetText = ConvertExSegment2SecText(target, isSource: false, new List<int>(), index, exTargets, translatableAttributeMap);
            int[] indexes = translatableAttributeMap.Indexes;
            Array.Sort(indexes);
            // Removed in descending order so the remaining indexes stay valid.
            for (int num = indexes.Length - 1; num >= 0; num--)
            {
                exSources.RemoveAt(indexes[num]);
                exTargets.RemoveAt(indexes[num]);
                exStatuses.RemoveAt(indexes[num]);
            }
            // A Transit segment is one locked row: the framework's controller makes one row of an unsegmented section whose
            // segment has the section's modes, and locks it against split and join (NothingAllowed).
            TranslatableSection translatableSection = new TranslatableSection(sourceText, targetText, SectionSegmentationMode.NoSegmentation, SectionSplitJoinMode.NothingAllowed);
            SectionMeta sectionMeta = translatableSection.CreateNewMeta(true, sourceText.Length, targetText.Length, SectionSegmentationMode.NoSegmentation, SectionSplitJoinMode.NothingAllowed);
            foreach (int item in list)
            {
                sectionMeta.PartLabels.Add(item);
            }
            // Leading and trailing whitespace is stored without formatting.
            SectionText sectionText = new SectionText();
            string startingWSWithoutFormating = source.StartingWSWithoutFormating;
            foreach (char c in startingWSWithoutFormating)
            {
                sectionText.Chars.Add(SectionChar.CreateChar(c, fmtBold: false, fmtItalic: false, fmtUnderline: false));
            }
            SectionText sectionText2 = new SectionText();
            string endingWSWithoutFormating = source.EndingWSWithoutFormating;
            foreach (char c2 in endingWSWithoutFormating)
            {
                sectionText2.Chars.Add(SectionChar.CreateChar(c2, fmtBold: false, fmtItalic: false, fmtUnderline: false));
            }
            sectionMeta.StartingWs = sectionText;
            sectionMeta.EndingWs = sectionText2;
            sectionMeta.Locked = status.Locked;
            // The note becomes one row comment stamped with the current UTC time.
            if (!string.IsNullOrEmpty(status.Note))
            {
                TimeStamp creationalTime = new TimeStamp(DateTime.Now.ToUniversalTime());
                Comment newComment = new Comment(status.Note, RentaZoResourceManager.Instance.GetString("DocConverters.StarTransitFilter"), creationalTime, 0, CommentOrigin.User, CommentAppliesTo.Row);
                sectionMeta.AddComment(newComment, true);
            }
            sectionMeta.Context = source.Context;
            // An inserted match is recorded only for a rate above 0.
            if (status.MatchRate > 0)
            {
                sectionMeta.InsertedMatch = new InsertedMatch(0, null, null, null, status.MatchRate, 0, false, false);
            }
            sectionMeta.MaxLength = status.MaxLengthChars;
            // The note is also stored as the structural context.
            sectionMeta.StructuralContext = status.Note;
            // Inverse of the mapping in createExElements; Reviewer1Confirmed splits into 5000 and
            // 3000 by ProofRead.
            switch (status.TranslationState)
            {
                case ExTranslationState.NotStarted:
                    sectionMeta.TranslationState = 0;
                    break;
                case ExTranslationState.Translated:
                    sectionMeta.TranslationState = 1000;
                    break;
                case ExTranslationState.PartiallyEdited:
                    sectionMeta.TranslationState = 2000;
                    break;
                case ExTranslationState.Reviewer1Confirmed:
                    if (status.ProofRead)
                    {
                        sectionMeta.TranslationState = 5000;
                    }
                    else
                    {
                        sectionMeta.TranslationState = 3000;
                    }
                    break;
                case ExTranslationState.ProofreadByPM:
                    sectionMeta.TranslationState = 3200;
                    break;
                case ExTranslationState.Reserved:
                    sectionMeta.TranslationState = 4000;
                    break;
                case ExTranslationState.FinalizedBySegmentation:
                    sectionMeta.TranslationState = 6000;
                    break;
                // SourceForReference and SourceUpdatedScoured also become 6000, which export reads
                // back as FinalizedBySegmentation.
                case ExTranslationState.SourceForReference:
                    sectionMeta.TranslationState = 6000;
                    break;
                case ExTranslationState.SourceUpdatedScoured:
                    sectionMeta.TranslationState = 6000;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            sectionMeta.ChangedBy = status.Reviewer1CommitUserName;
            sectionMeta.LastModified = status.LastModifiedTime.AsUtcDateTime();
            // With no translator timestamp but a last-modified time, the reviewer and
            // last-modified time count as the creation; otherwise the translator's name and
            // timestamp are used.
            if (status.TranslatorCommitTimestamp.Equals(DateTime.MinValue) && !sectionMeta.LastModified.Equals(DateTime.MinValue))
            {
                sectionMeta.CreatedBy = status.Reviewer1CommitUserName;
                sectionMeta.CreatedTime = status.LastModifiedTime.AsUtcDateTime();
            }
            else
            {
                sectionMeta.CreatedBy = status.TranslatorCommitUserName;
                sectionMeta.CreatedTime = status.TranslatorCommitTimestamp;
            }
            sectionMeta.Section = translatableSection;
            translatableSection.TransAttrMap = translatableAttributeMap;
            return translatableSection;
        }

        /// <summary>
        /// Walks text positions 0 to Length inclusive, so tags at the very end are emitted too.
        /// Each tag is output before the character at its position. Every part tag adds its label
        /// number, such as 12 from "L12", and all but a final one at the end become structural
        /// breaks.
        /// </summary>
        private static SectionText ConvertExSegment2SecText(ExSegment exSeg, bool isSource, IList<int> partLabels, int index, ExSegmentCollection exSegColl, TranslatableAttributeMap transAttrMap)
        {
            SectionText sectionText = new SectionText();
            bool fmtBold = false;
            bool fmtItalic = false;
            bool fmtUnderline = false;
            bool fmtSpell = false;
            bool fmtGrammar = false;
            int i = 0;
            // The loop runs one past the last character so tags at the end are emitted.
            for (int j = 0; j <= exSeg.Text.Length; j++)
            {
                // i keeps its place between characters, so each tag is emitted once, before the
                // character at its position.
                for (; i < exSeg.Tags.Count && exSeg.Tags[i].pos <= j; i++)
                {
                    ExTag exTag = exSeg.Tags[i];
                    if (exTag is ExSegmentPart)
                    {
                        // A break is emitted unless the part tag is the last tag and sits at the
                        // end of the text.
                        if (((ExSegmentPart)exTag).pos != exSeg.Text.Length || i != exSeg.Tags.Count - 1)
                        {
                            sectionText.Chars.Add(SectionChar.CreateStructuralTag(false, false, false, false, false));
                        }
                        // The label number is parsed from the text after the first character, so
                        // "L-1" gives -1.
                        partLabels.Add(int.Parse(((ExSegmentPart)exTag).PartID.Substring(1)));
                        continue;
                    }
                    // Every tag that is not a part tag is an inline tag.
                    ExITag itag = (ExITag)exTag;
                    sectionText.Chars.Add(SectionChar.CreateITag(ConvertExITag2SecTag(isSource, itag, index, exSegColl, transAttrMap), fmtBold: false, fmtItalic: false, fmtUnderline: false));
                }
                // Characters carry their bold, italic and underline flags.
                if (j < exSeg.Text.Length)
                {
                    exSeg.GetFormattingAtPos(j, out fmtBold, out fmtItalic, out fmtUnderline, out fmtSpell, out fmtGrammar);
                    sectionText.Chars.Add(SectionChar.CreateChar(exSeg.Text[j], fmtBold, fmtItalic, fmtUnderline));
                }
            }
            return sectionText;
        }

        /// <summary>
        /// Maps the tag type, fills attributes with holders (&gt; 0) from their attribute segment's
        /// text, and registers translatable attributes in the map. A target attribute that has no
        /// source to pair with is demoted to untranslatable.
        /// </summary>
        private static SectionTag ConvertExITag2SecTag(bool isSource, ExITag exITag, int index, ExSegmentCollection exSegColl, TranslatableAttributeMap transAttrMap)
        {
            SectionTag.Types tagType = exITag.Type switch
            {
                ExITagType.Open => SectionTag.Types.Open,
                ExITagType.Close => SectionTag.Types.Close,
                ExITagType.OpenClose => SectionTag.Types.Empty,
                _ => throw new ArgumentOutOfRangeException(),
            };
            SectionTag sectionTag = new SectionTag(tagType, exITag.Name);
            if (exITag.Attributes != null)
            {
                foreach (ExAttr exAttr in exITag.Attributes)
                {
                    // The source side records the holder's index for removal from the collections.
                    if (exAttr.TextHolderSegment > 0)
                    {
                        int num = index + exAttr.TextHolderSegment;
                        exAttr.Value = exSegColl[num].Text;
                        if (isSource)
                        {
                            transAttrMap.RecordIndex(num);
                        }
                    }
                    sectionTag.Attributes.Add(ConvertExAttr2SecAttr(exAttr));
                    // Attributes that are not translatable are not registered.
                    if (!sectionTag.Attributes[sectionTag.Attributes.Count - 1].IsTranslatable)
                    {
                        continue;
                    }
                    int num2 = index + exAttr.TextHolderSegment;
                    if (isSource)
                    {
                        transAttrMap.RecordSourceForIndex(num2, sectionTag.Attributes[sectionTag.Attributes.Count - 1]);
                        continue;
                    }
                    // Pairing fails when no source attribute was recorded at that index.
                    if (!transAttrMap.TryRecordTargetForIndex(num2, sectionTag.Attributes[sectionTag.Attributes.Count - 1], false))
                    {
                        sectionTag.Attributes[sectionTag.Attributes.Count - 1].IsTranslatable = false;
                    }
                }
            }
            return sectionTag;
        }

        /// <summary>
        /// An attribute is translatable exactly when it has a holder. Tag and val names get "t" or
        /// "n" in front: "val2" with holder 1 becomes "tval2", with -1 "nval2".
        /// </summary>
        private static SectionAttribute ConvertExAttr2SecAttr(ExAttr exAttr)
        {
            bool flag = exAttr.TextHolderSegment > 0;
            string name = exAttr.Name;
            // Only names matching the import pattern get a prefix.
            if (TagValAttRegexImport.IsMatch(name))
            {
                name = (flag ? "t" : "n") + exAttr.Name;
            }
            return new SectionAttribute(name, exAttr.Value)
            {
                IsTranslatable = flag
            };
        }

        /// <summary>
        /// Only the name is carried over to the new entry; the data is copied through a fresh entry
        /// stream.
        /// </summary>
        private void copyZipEntryToZipOutStream(ZipEntry originalZipEntry, ZipFile originZipFile, ZipOutputStream targetZipOutStream)
        {
            ZipEntry entry = new ZipEntry(originalZipEntry.Name);
            targetZipOutStream.PutNextEntry(entry);
            using Stream source = originZipFile.GetInputStream(originalZipEntry);
            copyFromOneStreamToAnother(source, targetZipOutStream);
        }

        /// <summary>
        /// Copies in 64 KiB chunks until Read returns 0.
        /// </summary>
        private void copyFromOneStreamToAnother(Stream source, Stream target)
        {
            byte[] array = new byte[65536];
            int num;
            while ((num = source.Read(array, 0, 65536)) != 0)
            {
                target.Write(array, 0, num);
            }
        }

        /// <summary>
        /// Sorts entries by extension, ignoring case; if several .prj entries exist, the last one
        /// is used.
        /// </summary>
        private bool getFfdAndPrjZipEntriesFromZip(ZipFile zipFile, out List<ZipEntry> ffdEntries, out ZipEntry prjEntry)
        {
            prjEntry = null;
            ffdEntries = new List<ZipEntry>();
            foreach (ZipEntry item in zipFile)
            {
                string text = Path.GetExtension(item.Name).ToLower(System.Globalization.CultureInfo.InvariantCulture);
                if (text == ".prj")
                {
                    prjEntry = item;
                }
                else if (text == ".ffd")
                {
                    ffdEntries.Add(item);
                }
            }
            // Returns false when there is no PRJ entry; the FFD list may be empty.
            return prjEntry != null;
        }

        /// <summary>
        /// Only TransitConverterConfig instances belong to this converter.
        /// </summary>
        public override bool IsMyConfiguration(DocumentConverterConfigurationBase configuration)
        {
            return configuration is TransitConverterConfig;
        }

        /// <summary>
        /// The file name arguments are not used; a new default configuration is returned.
        /// </summary>
        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
        {
            return new TransitConverterConfig();
        }

        /// <summary>
        /// Fixed display name of the converter.
        /// </summary>
        public override string ToString()
        {
            return "Transit package filter";
        }
    }
}
