/*
 * Cleans a directory tree of HTML output so that file names (not folder names) contain only
 * whitelisted characters, while links between the files still resolve. SanitizePreview first
 * deletes every .htm* file over the size limit. sanitizeDirectoryPreview then walks every folder,
 * renames each file whose name has a code unit outside validPathCharacterRanges, and appends the
 * old and new paths, relative to the top folder, to two parallel lists. Those lists become a
 * CorrectedResourcePathInformationProvider, which correctLinks uses to rewrite resource attributes
 * inside each HTML file before the mapping is saved as XML in the top folder. Renaming must finish
 * before links are rewritten, because the provider is built only from the completed lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using IOHelper = Bridarix.Utils.IOHelper;
using Path = System.IO.Path;
using File = System.IO.File;
using TempPathHelper = Bridarix.Utils.TempPathHelper;

namespace RentaZo.DocConverterFramework
{
    // ReSharper disable InconsistentNaming
    internal class ValidPathCharacterRange
    {
        /// <summary>
        /// Both bounds are inclusive UTF-16 code unit values; Start equal to End describes a single
        /// code unit, as many table entries do.
        /// </summary>
        public readonly int Start;
        public readonly int End;

        public ValidPathCharacterRange(int start, int end)
        {
            Start = start;
            End = end;
        }

        /// <summary>
        /// For the range (43,46), both 43 and 46 pass while 42 and 47 fail, because both
        /// comparisons include equality.
        /// </summary>
        public bool InRange(int charNum)
        {
            return (Start <= charNum && charNum <= End);
        }
    }

    public class PreviewSanitizer
    {
        /// <summary>
        /// SanitizePreview converts this to bytes as 10 * 1024 * 1024 = 10,485,760 in long
        /// arithmetic. Only files strictly larger are deleted, so a file of exactly that size
        /// stays.
        /// </summary>
        private const long MaxAllowedSizeMB = 10;

        /// <summary>
        /// Order matters: oversized files are removed before renaming, so they are neither renamed
        /// nor recorded, and links are corrected only after every rename is known. progressListener
        /// may be null, in which case no warning is logged.
        /// </summary>
        public static void SanitizePreview(string directory, IProgressContext progressListener = null)
        {
            IFileSystem io = DocConverterFileSystem.Default;
            var dirInfo = io.DirectoryInfo.New(directory);
            // The pattern also matches longer extensions such as .html, and AllDirectories makes
            // the size check cover every subfolder.
            foreach (var fileInfo in dirInfo.GetFiles("*.htm*", SearchOption.AllDirectories))
            {
                if (fileInfo.Length > (MaxAllowedSizeMB * 1024 * 1024))
                {
                    IOHelper.DeleteFileRetry(fileInfo.FullName);
                    // One warning is logged per deleted file, with the limit in megabytes
                    // formatted into the resource string.
                    progressListener?.LogWarning(String.Format(RentaZoResourceManager.Instance.GetString("TranslationControl.NoPreview.Explanation6"), MaxAllowedSizeMB));
                }
            }

            // These are parallel lists: entry i of originalEntries and entry i of correctedEntries
            // describe the same renamed file, because both are always appended together.
            List<string> originalEntries = new List<string>();
            List<string> correctedEntries = new List<string>();

            // The top directory is passed twice, so the recursion keeps a fixed root and every
            // recorded path is relative to it.
            sanitizeDirectoryPreview(directory, directory, originalEntries, correctedEntries);

            // The provider built here is the only link between the rename pass and the link
            // rewrite; when no file needed renaming, both lists are empty.
            var pairList = CorrectedResourceEntryPair.CreateResourceNamePairList(originalEntries, correctedEntries);
            var pathProvider = new CorrectedResourcePathInformationProvider(pairList);
            correctLinks(directory, pathProvider);

            // The mapping is written into the top directory after all HTML files have been
            // rewritten.
            pathProvider.WriteCorrectedEntriesToXml(directory);
        }

        /// <summary>
        /// Walks depth first: the files of currentDirectory are handled before any subfolder, and
        /// the recursion shares the two lists, so entries appear in walk order. Only files are
        /// renamed, so the folder part of a recorded path keeps its characters unchanged.
        /// </summary>
        private static void sanitizeDirectoryPreview(string currentDirectory, string topDirectory, List<string> originalFileEntries, List<string> correctedFileEntries)
        {
            IFileSystem io = DocConverterFileSystem.Default;
            // The listing is a snapshot taken before any move, so a file renamed in this loop is
            // not visited again under its new name.
            string[] fileEntries = io.Directory.GetFiles(currentDirectory);
            foreach (string fileEntry in fileEntries)
            {
                string originalFileName = Path.GetFileName(fileEntry);
                string correctedFileName = getCorrectedFileName(originalFileName);

                // Names whose code units are all in the whitelist stay in place and are not
                // recorded in either list.
                if (correctedFileName != originalFileName)
                {
                    // get unique correctedFilename
                    string uniqueFileName = getUniqueFileName(correctedFileName, currentDirectory);

                    // move the file
                    string uniqueCorrectedFileEntry = Path.Combine(Path.GetDirectoryName(fileEntry), uniqueFileName);

                    // The move happens before the next file is examined, so the next
                    // getUniqueFileName call already sees the new name. In an otherwise empty
                    // folder, two files that both correct to "a_b.htm" therefore end up as
                    // "a_b.htm" and "a_b1.htm".
                    io.File.Move(fileEntry, uniqueCorrectedFileEntry);

                    // add to the original and corrected file entries list
                    if (topDirectory.Last() == '\\' || topDirectory.Last() == '/')
                    {
                        // When topDirectory already ends in a separator, cutting its length alone
                        // leaves no leading separator: top "C:\prev\" and "C:\prev\sub\x.htm" give
                        // "sub\x.htm". An empty topDirectory makes Last() throw before this point.
                        originalFileEntries.Add(fileEntry.Substring(topDirectory.Length));
                        correctedFileEntries.Add(uniqueCorrectedFileEntry.Substring(topDirectory.Length));
                    }
                    else
                    {
                        // Here the separator after topDirectory is not part of it, so one more
                        // character is cut: top "C:\prev" yields the same "sub\x.htm". Both cuts
                        // rely on every listed path starting with topDirectory exactly as it was
                        // passed in.
                        originalFileEntries.Add(fileEntry.Substring(topDirectory.Length + 1));
                        correctedFileEntries.Add(uniqueCorrectedFileEntry.Substring(topDirectory.Length + 1));
                    }
                }
            }

            // recursion
            string[] directoryEntries = io.Directory.GetDirectories(currentDirectory);
            // Each subfolder is processed only after every file of the current folder has been
            // renamed.
            foreach (string directoryEntry in directoryEntries)
            {
                sanitizeDirectoryPreview(directoryEntry, topDirectory, originalFileEntries, correctedFileEntries);
            }
        }

        /// <summary>
        /// Maps each UTF-16 code unit on its own, so the result has the same length as the input: a
        /// unit inside any table range is copied and any other becomes '_'. A character outside the
        /// Basic Multilingual Plane is two surrogate code units, both outside every range, so it
        /// becomes "__". An empty name yields an empty string.
        /// </summary>
        private static string getCorrectedFileName(string fileName)
        {
            StringBuilder res = new StringBuilder();
            foreach (var c in fileName)
            {
                var charNum = (int)c;
                int i = 0;
                // The linear scan runs in table order and stops at the first range containing the
                // unit; i reaching Count means no range matched.
                while (i < validPathCharacterRanges.Count && !validPathCharacterRanges[i].InRange(charNum))
                {
                    i++;
                }
                if (i >= validPathCharacterRanges.Count)
                {
                    res.Append('_');
                }
                else
                {
                    res.Append(c);
                }
            }
            return res.ToString();
        }

        /// <summary>
        /// Returns fileName unchanged when no file in the directory has that name. Otherwise it
        /// inserts a counter before the extension until the name is unused. For example, if
        /// "a_b.htm" and "a_b1.htm" both exist, the result is "a_b2.htm". A name without an
        /// extension gets the counter at the end: "name" becomes "name1". The comparison is an
        /// ordinal, case-insensitive string match against the names listed at the time of the call.
        /// </summary>
        public static string getUniqueFileName(string fileName, string directory)
        {
            IFileSystem io = DocConverterFileSystem.Default;
            string[] fileEntries = io.Directory.GetFiles(directory);
            List<string> fileNames = new List<string>();

            foreach (string fileEntry in fileEntries)
            {
                fileNames.Add(Path.GetFileName(fileEntry));
            }

            // The do-while loop always ends, because each pass tries a new counter value against a
            // fixed, finite list of names.
            if (fileNames.Contains(fileName, StringComparer.OrdinalIgnoreCase))
            {
                // The split happens at the last dot: "a.b.htm" gives "a.b" and ".htm", so the
                // candidate is "a.b1.htm". A name like ".htm" gives an empty base and becomes
                // "1.htm".
                string shortFileName = Path.GetFileNameWithoutExtension(fileName);
                string extension = Path.GetExtension(fileName);

                int counter = 1;
                string correctedFileName;
                do
                {
                    correctedFileName = string.Format("{0}{1}{2}", shortFileName, counter, extension);
                    counter++;
                }
                while (fileNames.Contains(correctedFileName, StringComparer.OrdinalIgnoreCase));

                return correctedFileName;
            }
            return fileName;
        }

        /// <summary>
        /// This whitelist of allowed code-unit ranges is filled once by the static constructor
        /// before any PreviewSanitizer member runs, and is only read afterwards.
        /// </summary>
        static readonly List<ValidPathCharacterRange> validPathCharacterRanges;

        /// <summary>
        /// Entries are added in ascending order and none overlap. Adding a range lets those code
        /// units survive renaming; removing one turns them into '_' and changes which files get
        /// renamed and recorded.
        /// </summary>
        static PreviewSanitizer()
        {
            validPathCharacterRanges = new List<ValidPathCharacterRange>();
            validPathCharacterRanges.Add(new ValidPathCharacterRange(32,33));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(35,41));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(43,46));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(48,57));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(59,59));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(61,61));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(64,91));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(93,123));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(125,127));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(161,165));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(167,181));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(184,190));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(192,207));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(209,221));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(223,239));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(241,253));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(255,305));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(308,311));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(313,318));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(321,328));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(332,382));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(384,384));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(393,393));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(401,402));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(407,407));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(410,410));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(415,417));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(427,427));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(430,432));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(438,438));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(451,451));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(461,476));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(478,479));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(484,493));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(496,496));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(609,609));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(697,697));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(699,700));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(708,708));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(710,715));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(717,717));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(728,733));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(768,776));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(778,778));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(780,780));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(807,807));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(817,818));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(894,894));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(946,946));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(956,956));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(1211,1211));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(1642,1642));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(8208,8209));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(8211,8212));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(8216,8218));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(8224,8225));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(8240,8240));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(8242,8242));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(8304,8304));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(8308,8312));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(8320,8329));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(8356,8356));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(8450,8450));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(8455,8455));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(8458,8462));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(8464,8467));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(8469,8469));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(8472,8477));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(8482,8482));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(8484,8484));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(8488,8488));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(8490,8497));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(8499,8500));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(8709,8709));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(8722,8723));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(8728,8728));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(8764,8764));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(8810,8811));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(8962,8963));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(9472,9472));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(9474,9474));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(9484,9484));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(9488,9488));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(9492,9492));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(9496,9496));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(9500,9500));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(9508,9508));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(9516,9516));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(9524,9524));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(9532,9532));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(9552,9553));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(9556,9556));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(9559,9559));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(9562,9562));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(9565,9565));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(9568,9568));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(9571,9571));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(9574,9574));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(9577,9577));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(9580,9580));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(9600,9600));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(9604,9604));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(9608,9608));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(9617,9619));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(9632,9632));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(10075,10076));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(12298,12299));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(12314,12315));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(12540,12540));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(65281,65281));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(65283,65289));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(65291,65293));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(65296,65305));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(65307,65307));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(65309,65309));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(65312,65339));
            validPathCharacterRanges.Add(new ValidPathCharacterRange(65341,65371));
        }

        /// <summary>
        /// Walks the tree in the same depth-first order as the rename pass. It rewrites every file
        /// whose lowercased extension contains "htm", which includes .htm, .html and .xhtml alike.
        /// Folders are listed after renaming, so these are the new file names.
        /// </summary>
        private static void correctLinks(string directory, CorrectedResourcePathInformationProvider linkCorrector)
        {
            IFileSystem io = DocConverterFileSystem.Default;
            string[] fileEntries = io.Directory.GetFiles(directory);
            foreach (string fileEntry in fileEntries)
            {
                string extension = Path.GetExtension(fileEntry);
                if (Path.GetExtension(fileEntry).ToLowerInvariant().Contains("htm"))
                {
                    correctLinksInFile(fileEntry, linkCorrector);
                }
            }
            string[] directoryEntries = io.Directory.GetDirectories(directory);
            foreach (string directoryEntry in directoryEntries)
            {
                correctLinks(directoryEntry, linkCorrector);
            }
        }

        /// <summary>
        /// Streams the file through RentaZoXmlReader into a temporary file, then replaces the
        /// original. The original is deleted only after the rewritten copy has been fully written
        /// and its writer closed.
        /// </summary>
        private static void correctLinksInFile(string fileEntry, CorrectedResourcePathInformationProvider linkCorrector)
        {
            IFileSystem io = DocConverterFileSystem.Default;
            AdditionalPreviewResources resourcePathCorrector = new AdditionalPreviewResources();

            string outputFile;
            string fileName = Path.GetFileName(fileEntry);
            using (TempPathHelper.GetTempFileForScope(out outputFile))
            {
                string charSet;

                // This first open only determines the character set and is closed before the file
                // is opened again, so parsing starts from the beginning of the file.
                using (var fs = io.File.OpenRead(fileEntry))
                {
                    charSet = RentaZoXmlReader.DetermineEncoding(fs, true);
                }

                // The writer below uses this same encoding, so text the rewrite does not touch is
                // written back in the encoding it was read with.
                Encoding enc = Encoding.GetEncoding(charSet);

                // This stream is opened outside the using chain and disposed in the finally block,
                // so its handle is released even if building the reader or writer throws.
                var stream = io.File.OpenRead(fileEntry);
                try
                {
                    using (var tp = new RentaZoXmlReader(enc != null ? new StreamReader(stream, enc, false) : new StreamReader(stream, true) ))
                    {
                        using (var fs = io.File.Create(outputFile))
                        {
                            using (var sw = new StreamWriter(fs, enc))
                            {
                                while (!tp.EOF)
                                {
                                    tp.Read();
                                    var tag = tp.Tag;
                                    // Only tags read in the stag state, and not of type OpenClose,
                                    // are re-serialised after their links are corrected.
                                    // Everything else, including text, is copied through FullValue
                                    // unchanged.
                                    if (tag != null && tag.Type != RentaZoXmlITagType.OpenClose && tp.State == RentaZoXmlReaderStates.stag)
                                    {
                                        correctLinksInXmlTag(tag, linkCorrector);
                                        tag.WriteToStream(sw);
                                    }
                                    else
                                    {
                                        sw.Write(tp.FullValue);
                                    }
                                }
                            }
                        }
                    }

                    // replace original file
                    IOHelper.DeleteFileRetry(fileEntry);
                    // The original is deleted first because File.Move does not overwrite an
                    // existing target. The rewritten file then takes the original path, so links
                    // pointing to it still resolve.
                    io.File.Move(outputFile, fileEntry);
                }
                finally
                {
                    stream?.Dispose();
                }
            }
        }

        /// <summary>
        /// Only tags whose lowercased name is in PreviewResourceContainerHtmlTags are touched, and
        /// a single attribute name is looked up for each such tag. Every attribute whose lowercased
        /// name equals it, duplicates included, gets its value replaced by GetCorrectedLink; other
        /// attributes and tags stay as read.
        /// </summary>
        private static void correctLinksInXmlTag(RentaZoXmlITag tag, CorrectedResourcePathInformationProvider linkCorrector)
        {
            if (MemoQITagReplacementHelper.PreviewResourceContainerHtmlTags.Contains(tag.Name.ToLower(CultureInfo.InvariantCulture)))
            {
                string attributeName = MemoQITagReplacementHelper.GetPreviewResourceAttributeForHtmlTag(tag.Name.ToLower(CultureInfo.InvariantCulture));

                foreach (RentaZoXmlAttr attr in tag.Attributes)
                {
                    if (attr.Name.ToLower(CultureInfo.InvariantCulture) == attributeName)
                    {
                        attr.Value = linkCorrector.GetCorrectedLink(attr.Value);
                    }
                }
            }
        }
    }

    // ReSharper restore InconsistentNaming
}
