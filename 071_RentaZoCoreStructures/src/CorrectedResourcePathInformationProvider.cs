using System.Collections.Generic;
using System.Xml;
using System.Linq;
using System.Text;
using Bridarix.Utils;
using System.IO.Abstractions;
using System.IO;
using Bridarix.Utils.Utils;

namespace RentaZo.CoreStructures
{
    /// <summary>
    /// Maps resource paths that appear in preview pages to their renamed paths, and stores these
    /// pairs in an XML file in the preview folder.
    /// </summary>
    public class CorrectedResourcePathInformationProvider
    {
        readonly List<CorrectedResourceEntryPair> correctedResourceNamePairs = new List<CorrectedResourceEntryPair>();

        private static readonly string CorrectedEntriesXmlFileName = "ModifiedResourceReferencePaths.xml";
        private static readonly string TagCorrectedResourceEntryPairs = "CorrectedResourceEntryPairs";
        private static readonly string TagCorrectedResourceEntryPair = "CorrectedResourceEntryPair";

        private static readonly string AttOriginalEntry = "originalEntry";
        private static readonly string AttCorrectedEntry = "correctedEntry";


        public CorrectedResourcePathInformationProvider(List<CorrectedResourceEntryPair> correctedResourceNamePairs)
        {
            this.correctedResourceNamePairs = correctedResourceNamePairs;
        }

        public string GetCorrectedLink(string originalLink)
        {
            // The parts are in reverse order, file name first.
            var originalLinkParts = GetLinkParts(originalLink);

            var index = getMatchingFileEntryPartsIndex(originalLinkParts);
            if (index == -1)
            {
                return originalLink;
            }

            // This is the number of trailing path segments, counted from the file name, that agree
            // with the original entry of the best pair.
            var matchingStartIndex = getMatchingPartNumber(correctedResourceNamePairs[index].OriginalFileEntryParts, originalLinkParts);

            var result = string.Empty;

            //when combining the paths we reverse the sense of the list
            for (var i = originalLinkParts.Count - 1; i > -1; i--)
            {
                if (i >= matchingStartIndex)
                {
                    // Path.Combine uses the platform separator, so a link written with '/' may
                    // come back with '\\'.
                    result = Path.Combine(result, originalLinkParts[i]);
                }
                else
                {
                    result = Path.Combine(result, correctedResourceNamePairs[index].CorrectedFileEntryParts[i]);
                }
            }

            return result;
        }

        internal static List<string> GetLinkParts(string link)
        {
            // Splitting "KESZ/weblap/index.html" gives ["KESZ","weblap","index.html"].
            var reverseParts = link.Split(new[] { '\\', '/' }).ToList();
            //we need the link parts in reverse order
            //so if the value is "KESZ/weblap/index.html" then by default you get index.html first
            var parts = new List<string>();
            for (var i = reverseParts.Count - 1; i > -1; i--)
            {
                parts.Add(reverseParts[i]);
            }
            return parts;
        }

        private int getMatchingFileEntryPartsIndex(List<string> attributeValueParts)
        {
            // Starting at 0 means a pair must match at least the file name to be picked. On a tie,
            // the earlier pair wins.
            var maxIndex = 0;
            var maxIndexResourcePairIndex = -1;

            for (var i = 0; i < correctedResourceNamePairs.Count; i++)
            {
                var index = getMatchingPartNumber(correctedResourceNamePairs[i].OriginalFileEntryParts, attributeValueParts);
                if (index > maxIndex)
                {
                    maxIndex = index;
                    maxIndexResourcePairIndex = i;
                }
            }

            return maxIndexResourcePairIndex;
        }
        /// <summary>
        /// These lists of string values are supposed to contain the bottom-up sorted parts of paths
        /// eg index.html\weblap\kesz, as returned by GetLinkParts.
        /// Returns the number of leading parts that are equal in both lists.
        /// </summary>
        private static int getMatchingPartNumber(List<string> fileEntryParts, List<string> attributeValueParts)
        {
            var i = 0;
            while (i < fileEntryParts.Count && i < attributeValueParts.Count && fileEntryParts[i] == attributeValueParts[i])
            {
                i++;
            }
            return i;
        }

        /// <summary>
        /// Reads the original and corrected entry pairs stored in an xml file
        /// </summary>
        public static CorrectedResourcePathInformationProvider ReadCorrectedResourcePathInfo(string correctedFolderPath)
        {
            var result = new List<CorrectedResourceEntryPair>();
            var correctionsPath = Path.Combine(correctedFolderPath, CorrectedEntriesXmlFileName);
            if (BridarixUtilsFileSystem.Default.File.Exists(correctionsPath))
            {
                using (var fileStream = BridarixUtilsFileSystem.Default.File.OpenRead(correctionsPath))
                {
                    using (var reader = new XmlTextReader(fileStream))
                    {
                        // A null resolver stops the reader from fetching external DTDs or entities
                        // while it parses the file.
                        reader.XmlResolver = null;
                        while (!reader.EOF)
                        {
                            if (reader.Read())
                            {
                                if (reader.NodeType == XmlNodeType.Element && reader.Name == TagCorrectedResourceEntryPair)
                                {
                                    // Both attributes must be present. A file that is missing or
                                    // has no pairs gives an empty provider instead of an error.
                                    if (!reader.MoveToAttribute(AttOriginalEntry) || !reader.MoveToAttribute(AttCorrectedEntry))
                                    {
                                        throw new System.Exception("Linc correction information is damaged.");
                                    }

                                    result.Add(new CorrectedResourceEntryPair(reader.GetAttribute(AttOriginalEntry), reader.GetAttribute(AttCorrectedEntry)));
                                }
                            }
                        }
                    }
                }
            }
            return new CorrectedResourcePathInformationProvider(result);
        }

        public void WriteCorrectedEntriesToXml(string folderPath)
        {
            // No file is written when there is nothing to store. A file from an earlier run in
            // that folder is left in place.
            if (correctedResourceNamePairs.Count > 0)
            {
                var correctedEntriesPath = Path.Combine(folderPath, CorrectedEntriesXmlFileName);
                using (var fileStream = BridarixUtilsFileSystem.Default.File.Create(correctedEntriesPath))
                {
                    // Written as UTF-16. The reader detects the encoding from the stream.
                    using (var writer = new XmlTextWriter(fileStream, Encoding.Unicode))
                    {
                        writer.WriteStartDocument();

                        writer.WriteStartElement(TagCorrectedResourceEntryPairs);
                        foreach (var correctionPair in correctedResourceNamePairs)
                        {
                            writer.WriteStartElement(TagCorrectedResourceEntryPair);
                            writer.WriteAttributeString(AttOriginalEntry, correctionPair.OriginalFileEntry);
                            writer.WriteAttributeString(AttCorrectedEntry, correctionPair.CorrectedFileEntry);
                            writer.WriteEndElement();
                        }
                        writer.WriteFullEndElement();
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the original file names with the corrected ones.
        /// Only those occurrences are replaced that are preceded by a backslash (or slash) or a quote and followed by a quote.
        /// </summary>
        /// <param name="htmlString">The HTML text to process</param>
        /// <returns>The string value of the HTML after file names replacement</returns>
        public string ReplaceEntries(string htmlString)
        {
            // Matching is done on a copy with '\\' in place of '/', but each splice is made into
            // htmlString, so a replacement keeps the slashes of the untouched text. This works
            // because both strings always have the same length.
            var correctedHtmlString = htmlString.Replace('/', '\\'); //convert "/" to "\"

            foreach (var correctedFilename in correctedResourceNamePairs)
            {
                var sOriginalHTML_filename = correctedFilename.OriginalFileEntry;
                var sCorrectedHTML_filename = correctedFilename.CorrectedFileEntry;

                //check the original filename with correction of "/" -> "\"
                var iBeginIndexOfOriFile = correctedHtmlString.IndexOf(sOriginalHTML_filename);

                var iIndexInCorrectedString = 0;
                while (iBeginIndexOfOriFile != -1) //if true, this file name is found in the object
                {
                    //find the original file name starting position in the whole string
                    var iPositionOfOriFile = iIndexInCorrectedString + iBeginIndexOfOriFile;

                    //avoid the exception
                    if (iPositionOfOriFile + sOriginalHTML_filename.Length < htmlString.Length)
                    {
                        //verify if the object has the correct file name syntax:
                        //the file name must be followed by the character """
                        //and preceded by the character "\" or """
                        if (( correctedHtmlString[iPositionOfOriFile + sOriginalHTML_filename.Length] == '"' ) && ( iPositionOfOriFile > 0 ))
                        {
                            if (( correctedHtmlString[iPositionOfOriFile - 1] == '\\' ) || ( correctedHtmlString[iPositionOfOriFile - 1] == '"' ))
                            {
                                //extract the characters before the file name we try to extract
                                var sTmp = htmlString.Substring(0, iPositionOfOriFile);

                                //concatenate with the desired file name
                                sTmp += sCorrectedHTML_filename;

                                //concatenate the characters after the file name to original string
                                if (( iPositionOfOriFile + sOriginalHTML_filename.Length ) < htmlString.Length)
                                {
                                    sTmp = sTmp + htmlString.Substring(iPositionOfOriFile + sOriginalHTML_filename.Length);
                                }

                                //set the modified string as the main string
                                htmlString = sTmp;
                                // The copy is rebuilt after every splice, because a corrected name
                                // of a different length shifts every later index.
                                correctedHtmlString = htmlString.Replace('/', '\\');

                                // The search goes on after the inserted name, so that the
                                // replacement itself is not checked again.
                                iIndexInCorrectedString = iPositionOfOriFile + sCorrectedHTML_filename.Length;
                                iBeginIndexOfOriFile = correctedHtmlString.Substring(iIndexInCorrectedString).IndexOf(sOriginalHTML_filename);
                                continue;
                            }
                        }
                    }

                    //move the starting position to the last found index
                    iIndexInCorrectedString += iBeginIndexOfOriFile + sOriginalHTML_filename.Length;
                    iBeginIndexOfOriFile = correctedHtmlString.Substring(iIndexInCorrectedString).IndexOf(sOriginalHTML_filename);
                }
            }

            return htmlString;
        }
    }
}
