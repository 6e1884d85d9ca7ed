/*
 * Turns a GNU gettext .po file into translatable sections plus a skeleton file named doc.mrd, and
 * on export rebuilds the .po file from that skeleton and the translated sections. ImportDocument
 * reads the file line by line into a POEntry until reachedEndOfEntry reports that the entry has
 * ended, then either copies the entry verbatim, rewrites it as the header, or passes it to
 * processGeneralEntry. processGeneralEntry writes numbered label lines in place of each msgstr and
 * adds one section per singular or plural form. ExportDocument walks the skeleton again and swaps
 * each label line for content looked up through getSectionIndexByPartNumber, so the skeleton
 * labels and the section list must stay in the same order. PoExportInfo carries the line
 * terminator and encoding from import to export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Abstractions;
using System.Text.RegularExpressions;
using System.Security;

using Bridarix.Utils;

using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.POFilter.Properties;
using RentaZo.Common;
using RentaZo.Common.Job;

namespace RentaZo.DocConverters.POFilter
{
    /// <summary>
    /// This is the filter in charge of parsing GNU gettext .po files.
    /// </summary>
    public class POFilter : ParagraphBasedConverterBase {
        /// <summary>
        /// Holds all the fields in each po entry. Enables us to log the process in a friendly manner.
        /// </summary>
        private class POEntry{
            //metadata
            public string Msgctxt;
            /// <summary>
            /// Null means no msgid line has been seen yet, while an empty string means an msgid ""
            /// line was read; the end-of-entry checks treat these two cases differently.
            /// </summary>
            public string Msgid;
            /// <summary>
            /// Null when the entry has no msgid_plural line; an empty string marks an empty plural
            /// source, which gets a warning once the entry has more than one msgstr.
            /// </summary>
            public string MsgidPlural;
            /// <summary>
            /// Each "# " comment line without its prefix; a bare "#" line is stored as an empty
            /// string.
            /// </summary>
            public List<string> TranslatorComments = new List<string>();
            /// <summary>
            /// Raw text after "#, ", for example "fuzzy, c-format"; processGeneralEntry splits it
            /// on commas when mapping statuses.
            /// </summary>
            public string Flags;
            /// <summary>
            /// Set as soon as one "#~ " line is seen, and from then on the remaining msgid and
            /// msgstr lines of the entry are written back with the "#~ " prefix.
            /// </summary>
            public bool Obsolete;
            /// <summary>
            /// Line numbers come from lineCounter, which counts from 1, so 0 means the line was not
            /// seen; they are used in warnings and in warning labels.
            /// </summary>
            public int msgidLineNumber;
            public int msgidPluralLineNumber;
            /// <summary>
            /// Only the first msgstr line of the entry is recorded, even when plural forms add
            /// more.
            /// </summary>
            public int msgstrLineNumber;
            /// <summary>
            /// False for blocks holding only comments or blank lines; such entries are treated as
            /// untranslatable and copied verbatim.
            /// </summary>
            public bool isMsgidPresent;

            //content
            public List<string> Msgstr = new List<string>();
            /// <summary>
            /// Skeleton text for an entry that becomes translatable: comments, flags or flag
            /// labels, msgctxt and msgid lines, without msgstr lines, which are replaced by target
            /// labels.
            /// </summary>
            public StringBuilder sb = new StringBuilder();
            /// <summary>
            /// Every raw line of the entry, with any "#~ " prefix kept, written as is when the
            /// entry is not translatable.
            /// </summary>
            public StringBuilder originalEntry = new StringBuilder();
        }

        /// <summary>
        /// Gets an unique description for this file format.
        /// </summary>
        public override string ToString() {
            // This string is also part of the resource key used for the comment author in
            // processGeneralEntry, so changing it changes that lookup.
            return "PO filter";
        }

        /// <summary>
        /// True only when the configuration is a POConfig or a subclass of it; ImportDocument
        /// throws when this is false.
        /// </summary>
        public override bool IsMyConfiguration(DocumentConverterConfigurationBase configuration) {
            return (configuration as POConfig) != null;
        }

        /// <summary>
        /// Both msgid and msgstr are imported, so the sections have a target as well as a source.
        /// </summary>
        public override bool IsBilingual {
            get { return true; }
        }

        public override string ExtensionDescriptionRaw {
            get {
                // Returns the same text as ExtensionDescriptionConst, so the file-type filter
                // exists in one place.
                return ExtensionDescriptionConst;
            }
        }

        #pragma warning disable CA1823 // Avoid unused private fields
        public const bool IsBilingualConst = true;
        public const string ExtensionDescriptionConst = "PO Gettext Files (*.po)";
        #pragma warning restore CA1823 // Avoid unused private fields

        /// <summary>
        /// Keys and values become inline-tag preview records in createItagFile; this code only
        /// reads the dictionary.
        /// </summary>
        private Dictionary<string, string> UsedITagsForPreview = new Dictionary<string, string>();

        /// <summary>
        /// Counter for the numbers in every label line, advanced once per section in
        /// processGeneralEntry. ImportDocument does not reset it, so numbering continues across
        /// calls on the same instance.
        /// </summary>
        private int partLabelNumber;

        /// <summary>
        /// Converts a po file to a collection of translatable sections,
        /// each of which is made of a XLiff fragment.
        /// </summary>
        public override ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions pbio, ParagraphBasedConverterConfigBase documentConverterConfigurationBase) {
            // Rejects foreign configurations before the cast below, so the cast to POConfig cannot
            // yield null further down.
            if (!IsMyConfiguration(documentConverterConfigurationBase)){
                throw new Exception("The given configuration is not this filter's configuration.");
            }
            POConfig configuration = documentConverterConfigurationBase as POConfig;

            // Progress runs on a 0 to 100 scale and is set only here, before any reading.
            pbio.ProgressListener.MaxProgress = 100;
            pbio.ProgressListener.CurrentProgress = 0;
            ParagraphBasedImportResult result = new ParagraphBasedImportResult();
            List<TranslatableSection> sections = new List<TranslatableSection>();
            // The skeleton is always named doc.mrd inside the skeleton folder; ExportDocument
            // builds the same path.
            string skeletonFileName = Path.Combine(pbio.SkeletonStorageDir, "doc.mrd");

            // Line numbers of entries whose msgid is whitespace only; after parsing they are
            // reported in a single warning instead of one warning per entry.
            List<int> WSEntries = new List<int>();
            // Whitespace-only entries whose empty msgstr gets a copy of the source in the
            // skeleton; they are also reported together after parsing.
            List<int> WSEntriesWithSourceCopiedToTarget = new List<int>();


            // The same object collects the encoding here and the line terminator below, and is
            // stored next to the skeleton at the end so that export can write with the same
            // settings.
            PoExportInfo PEI = new PoExportInfo();

            Encoding encoding = PEI.GetEncoding(pbio.FilePath); //In order to be able to read files Encoded in UTF-8 with BOM we first need to read the stream to find the Encoding.

            // Stays false until the first translatable entry is written. That entry is then
            // preceded by a blank line, and later entries are not, because each one already ends
            // with a blank line.
            bool latestPartWasNl = false;

            using (FileSystemStream fsr = FileSystem.File.OpenRead(pbio.FilePath)) {
                using (StreamReader sr = new StreamReader(fsr)) {
                    using (FileSystemStream fsw = FileSystem.File.Create(skeletonFileName)) {
                        using (StreamWriter sw = new StreamWriter(fsw)) {
                            PeekableStreamReaderAdapter psr = new PeekableStreamReaderAdapter(sr);

                            // The stream position is still at the start here, so this sets
                            // progress to zero.
                            pbio.ProgressListener.CurrentProgress = (int)(pbio.ProgressListener.MaxProgress * (float)sr.BaseStream.Position / sr.BaseStream.Length);

                            //The fisrt line of text
                            string line = null;
                            string prevLine = null;
                            string block = "";

                            // Only the first msgid "" entry without msgctxt is the header; any
                            // later empty msgid goes down the untranslatable path.
                            bool firstMsgidEmpty = false;

                            // Counts lines read through psr, starting at 1 for the first line; the
                            // line numbers in warnings come from this counter.
                            int lineCounter = 0;

                            // When false, the next pass of the loop skips the read and handles the
                            // same line again, because that line already belongs to the next
                            // entry.
                            bool allowLineJump = true;

                            int nextChar;
                            // Characters are read one by one up to the first LF, because a line
                            // read would drop the terminator that needs to be detected here.
                            while ((nextChar = sr.Read()) != -1){ //PO could be also be saved as CR terminated or the LF as terminator has not been read yet
                                    line += ((char) nextChar).ToString();
                                    if (nextChar == '\n') {
                                        break;
                                    }
                            } //After this while we should know the line terminator

                            // For example, a first line of "msgid \"\"\r\n" selects CRLF. A file
                            // with no LF at all, or an empty file, falls back to LF.
                            PEI.LineTerminator = line != null && line.Contains("\r\n") ? "\r\n" : "\n";  //A file may use CRLF or only LF as line terminator, whatever the platform

                            // The detection read has moved the stream and filled the reader's
                            // buffer, so both are reset so that psr starts again at the first
                            // line.
                            sr.DiscardBufferedData(); //We dont want the buffered data, it just was enough to find out what is the line terminator
                            sr.BaseStream.Seek(0, SeekOrigin.Begin); //But we want to start reading from the beginning
                            sr.BaseStream.Position = 0;

                            POEntry entry = new POEntry();

                            // Each pass handles one line. A line either closes the current entry,
                            // which is then written, or is added to the entry as it builds up. The
                            // loop ends after the end-of-file pass, where line is null.
                            do {
                                if (allowLineJump) {
                                    prevLine = line;
                                    line = psr.ReadLine();
                                    lineCounter++;
                                }

                                allowLineJump = true;

                                // The line that closes an entry is not added to the old entry; it
                                // is either a blank separator, the end of the file, or the first
                                // line of the next entry, which is read again.
                                if (reachedEndOfEntry(prevLine, line, block, entry, psr)) { //We need to send an end of block event to the processGeneralEntry but also process the line. If we will start a meta entry we need [0] and [1] log messages

                                    Boolean nonTranslate = false;

                                    // Example: msgstr "a" directly followed by msgid "b" with no
                                    // blank line in between. The msgid line closes the entry and
                                    // is then parsed again as the start of the new one.
                                    if (isMsgstrFollowedByEntryBreakerLine(block, line)) {
                                        allowLineJump = false;
                                    }

                                    //These are errors as the are illegal. But we still need to parse them in order to correctly skeletonize the object
                                    if (entry.Msgid == string.Empty) {
                                        // The header is the first empty msgid that has no context,
                                        // matching the gettext rule that the header is the empty
                                        // msgid entry.
                                        if (!firstMsgidEmpty && string.IsNullOrEmpty(entry.Msgctxt)) { // header entry
                                            firstMsgidEmpty = true; //This means the header entry was already consumed and a subsequent empty msgid is illegal.
                                            // Do not mark the header to not be parsed as an entry because it should still
                                            // be visible in the preview page with the rest of the untranslated strings.
                                            if(line != null && line.StartsWith("msgctxt") && lineCounter < 8) {
                                                // Do not treat headers as normal messages, the first several lines are also a header
                                                allowLineJump = false;
                                            }
                                        } else {
                                            // Any other empty msgid is copied verbatim. When it
                                            // has a non-empty translation, a warning is logged and
                                            // a warning label is added so that export logs it
                                            // again.
                                            nonTranslate = true;
                                            if (entry.Msgstr.Count > 0 && entry.Msgstr[0] != string.Empty) {
                                                // Falls back to the current line when the entry had
                                                // no msgid line with a number.
                                                int lineWithEmptyMsgID = entry.msgidLineNumber > 0 ? entry.msgidLineNumber : lineCounter;
                                                pbio.ProgressListener.LogWarningLocalized(
                                                    ExceptionMessageSources.DocConversion,
                                                    "POFilter.Warning.EmptySource",
                                                    lineWithEmptyMsgID
                                                );
                                                entry.originalEntry.AppendLine(":MEMOQLABEL_WARN_EMPTYMSGID_" + lineWithEmptyMsgID);
                                            }
                                        }
                                    }
                                    // An empty plural source only matters when plural translations
                                    // exist, so the warning needs more than one msgstr.
                                    if (entry.MsgidPlural == string.Empty) {
                                        if (entry.Msgstr.Count > 1) {
                                            nonTranslate = true;
                                            int lineWithEmptyMsgIDPlural = entry.msgidPluralLineNumber > 0 ? entry.msgidPluralLineNumber : lineCounter;
                                            pbio.ProgressListener.LogWarningLocalized(
                                                ExceptionMessageSources.DocConversion,
                                                "POFilter.Warning.EmptySourcePlural",
                                                lineWithEmptyMsgIDPlural
                                            );
                                            entry.originalEntry.AppendLine(":MEMOQLABEL_WARN_EMPTYMSGID_PLURAL_" + lineWithEmptyMsgIDPlural);
                                        }
                                    }

                                    // Obsolete entries become translatable only when the import
                                    // option allows it; blocks without any msgid line, such as
                                    // trailing comments, are never translatable.
                                    nonTranslate |= (entry.Obsolete && !configuration.ImportObsoleteEntries);
                                    nonTranslate |= !entry.isMsgidPresent;
                                    if (entry.isMsgidPresent && !string.IsNullOrEmpty(entry.Msgid)) {
                                        // Example: an msgid made of three spaces is whitespace
                                        // only, so it is skipped even though it is not empty.
                                        bool OnlyWS = entry.Msgid.ToCharArray().All(c => char.IsWhiteSpace(c));
                                        if (OnlyWS) {
                                            nonTranslate = true;
                                            if (entry.Msgstr.Count > 0 && entry.Msgstr[0].Length > 0) {
                                                WSEntries.Add(entry.msgstrLineNumber);
                                            }
                                            if (entry.Msgstr.Count > 0 && entry.Msgstr[0].Length == 0) {
                                                WSEntriesWithSourceCopiedToTarget.Add(entry.msgstrLineNumber);
                                                // This replaces every msgstr "" text in the raw
                                                // entry, so the source ends up as the target when
                                                // the entry is written verbatim.
                                                entry.originalEntry.Replace("msgstr \"\"", "msgstr \"" + entry.Msgid + "\"");
                                            }
                                        }
                                    }

                                    if (nonTranslate) {
                                        // Newline characters are trimmed from both ends so that
                                        // the writes below alone decide the spacing between
                                        // entries.
                                        string entryStr = entry.originalEntry.ToString().Trim(Environment.NewLine.ToCharArray()); // needed for gettext warning labels
                                        // Do not export "\n"(empty) messages because they are part of a found WS file entry
                                        if (!string.IsNullOrEmpty(entryStr)) {
                                            sw.WriteLine(entryStr);
                                            // A blank separator is added only when the entry was
                                            // closed by a blank line. Entries holding a warning
                                            // label after a CRLF get none, because export drops
                                            // those label lines.
                                            if (line == "" && !entryStr.Contains("\r\n:MEMOQLABEL_WARN")) { // don't add extra line after warning labels because then they are also stripped out at export
                                                sw.WriteLine(); // If it was EOF we would get the newline anyways.
                                            }
                                        }
                                    } else if (entry.Msgid == string.Empty) { //header entry
                                        // The header is rebuilt instead of copied: translator
                                        // comments first, then flags, then msgid "" and msgstr "",
                                        // followed by one quoted line per header field.
                                        string msgstrHeader = createFormattedTranslatorComment(entry.TranslatorComments);
                                        msgstrHeader = msgstrHeader.Trim(Environment.NewLine.ToCharArray());
                                        if (msgstrHeader.Length > 0) sw.WriteLine(msgstrHeader);

                                        if(entry.Flags != null) sw.WriteLine("#, " + entry.Flags);
                                        sw.WriteLine("msgid \"\"");
                                        sw.WriteLine("msgstr \"\"");
                                        // The value still holds the literal two-character \n
                                        // escapes, so it is split on those. Example: "A: 1\nB:
                                        // 2\n" gives the lines "A: 1\n" and "B: 2\n". This assumes
                                        // the header has at least one msgstr.
                                        var headerFields = entry.Msgstr[0].Split(new[] {"\\n"}, StringSplitOptions.RemoveEmptyEntries);

                                        foreach(string hf in headerFields) {
                                            sw.WriteLine("\"{0}\\n\"", hf);
                                        }
                                    } else { //This is the way to go.
                                        if (entry.Obsolete && configuration.ChangeObsolete) {
                                            // The obsolete label goes first in the entry's
                                            // skeleton text so that export reads it, with its
                                            // section's state, before any "#~ " line it may strip.
                                            entry.sb.Insert(0, ":MEMOQLABEL_OBSOLETE_" + partLabelNumber + Environment.NewLine);
                                        }
                                        // Entries without a "#, " line still get an empty flags
                                        // label so that export can add "fuzzy" to them. The label
                                        // is placed before the first kind of line found: previous
                                        // context, previous msgid, msgctxt, then msgid.
                                        if (configuration.MapRentaZoStatusesOnExport && !entry.sb.ToString().Contains(":MEMOQLABEL_FLAGS_")) {
                                            int FlagsLabelIndex = -1;
                                            string entryStr = entry.sb.ToString();
                                            // The "#| " forms are checked first because "msgid"
                                            // also matches inside "#| msgid", which would put the
                                            // label after the previous-source lines.
                                            if (entryStr.Contains("#| msgctxt")) {
                                                FlagsLabelIndex = entryStr.IndexOf("#| msgctxt");
                                            }
                                            else if (entryStr.Contains("#| msgid")) {
                                                FlagsLabelIndex = entryStr.IndexOf("#| msgid");
                                            }
                                            else if (entryStr.Contains("msgctxt")) {
                                                FlagsLabelIndex = entryStr.IndexOf("msgctxt");
                                            }
                                            else if (entryStr.Contains("msgid")) {
                                                FlagsLabelIndex = entryStr.IndexOf("msgid");
                                            }
                                            if (FlagsLabelIndex == -1) {
                                                // Unreachable for entries that had an msgid line,
                                                // because that line is always copied into the
                                                // skeleton text.
                                                throw new Exception("Empty msgid found.");
                                            }
                                            entry.sb.Insert(FlagsLabelIndex, ":MEMOQLABEL_FLAGS_" + partLabelNumber + "_" + Environment.NewLine);
                                        }
                                        // lastLine is true when the file ended with this entry, so
                                        // no trailing blank line is written after it.
                                        processGeneralEntry(entry, configuration, sw, ref partLabelNumber, sections, pbio, latestPartWasNl, line == null);
                                        // The value passed on for every later entry, so only the
                                        // first translatable entry writes a leading blank line.
                                        latestPartWasNl = true; //In this filter there is always emitted a NL at the end of the last part
                                    }
                                    entry = new POEntry();
                                    block = "";
                                    if (configuration.ImportExportTraslatorComments) {
                                        // The new entry opens with a comment label whose number
                                        // equals the label its first section will get, because the
                                        // counter only moves inside processGeneralEntry. Export
                                        // writes the section's comments back at that label.
                                        entry.sb.AppendLine(":MEMOQLABEL_COMMENT_" + partLabelNumber);
                                    }
                                } else if (prevLine == string.Empty && line == string.Empty) {
                                    // Consecutive blank lines do not end an entry, so the extra
                                    // blank line is kept in the skeleton text.
                                    entry.sb.AppendLine();
                                } else {
                                    // The raw line is stored before the "#~ " prefix is removed,
                                    // so verbatim output keeps obsolete markers.
                                    entry.originalEntry.AppendLine(line);
                                    if (line != null && line.StartsWith("#~ ")){
                                        // The prefix is removed so that the checks below see the
                                        // plain keyword, for example "#~ msgid \"x\"" is handled
                                        // as "msgid \"x\"".
                                        line = line.Substring(3);
                                        entry.Obsolete = true;
                                    }
                                    if (line != null && (line.StartsWith("# ") || line.Equals("#"))) {
                                        if (line.Equals("#")) {
                                            entry.TranslatorComments.Add(string.Empty);
                                        } else {
                                            entry.TranslatorComments.Add(line.Substring(2));
                                        }
                                        // When comments are imported, the comment lines are left
                                        // out of the skeleton because export writes them again
                                        // from the section's comments at the comment label.
                                        if (!configuration.ImportExportTraslatorComments) entry.sb.AppendLine(line);
                                    } else if (line != null && (line.StartsWith("#. ") || line.StartsWith("#: "))) {
                                        // Extracted comments and source references are never
                                        // translated and are copied into the skeleton unchanged.
                                        entry.sb.AppendLine(line);
                                    } else if (line != null && line.StartsWith("#, ")) {
                                        line = line.Substring(3);
                                        entry.Flags = line;
                                        if (!configuration.MapRentaZoStatusesOnExport) {
                                            entry.sb.AppendLine("#, " + line);
                                        } else {
                                            // The label keeps the original flags after the label
                                            // number and an underscore. Example: with label 4 and
                                            // flags "c-format" the line is the flags label
                                            // followed by "4_c-format".
                                            entry.sb.AppendLine(":MEMOQLABEL_FLAGS_" + partLabelNumber + "_" + line);
                                        }
                                    } else if (line != null && line.StartsWith("msgctxt ")) {
                                        entry.Msgctxt = findValue(line);
                                        entry.sb.AppendLine(line);
                                        // block records which field a following quoted
                                        // continuation line extends.
                                        block = "msgctxt";
                                    } else if (line != null && line.StartsWith("msgid ")) { //This is the real source IN GETTEXT FILE ONTOLOGY
                                        entry.msgidLineNumber = lineCounter;
                                        entry.Msgid = findValue(line);
                                        entry.isMsgidPresent = true;
                                        if (entry.Obsolete) {
                                            entry.sb.AppendLine("#~ " + line);
                                        } else {
                                            entry.sb.AppendLine(line);
                                        }
                                        block = "msgid";
                                    } else if (line != null && line.StartsWith("msgid_plural ")) { //This is the real source IN GETTEXT FILE ONTOLOGY
                                        entry.msgidPluralLineNumber = lineCounter;
                                        entry.MsgidPlural = findValue(line);
                                        entry.sb.AppendLine(line);
                                        block = "msgid_plural";
                                    } else if (line != null && line.StartsWith("msgstr")) { //This is the real target IN GETTEXT FILE ONTOLOGY
                                        if (entry.msgstrLineNumber == 0) {
                                            entry.msgstrLineNumber = lineCounter;
                                        } //In case a strange connector has duplicated an msgstr
                                        // The value is collected but the msgstr line itself is not
                                        // copied into the skeleton; processGeneralEntry writes
                                        // target labels in its place.
                                        entry.Msgstr.Add(findValue(line));
                                        if (entry.Obsolete && !configuration.ImportObsoleteEntries) {
                                            // Kept only for obsolete entries that are not
                                            // imported; those entries are written from the raw
                                            // lines, so this text is not used there.
                                            entry.sb.AppendLine("#~ " + line);
                                        }
                                        block = "msgstr";
                                    } else if (line != null && line.StartsWith("\"")) {
                                        switch (block) {
                                            case "msgctxt":
                                                entry.Msgctxt += deQuote(line);
                                                entry.sb.AppendLine(line);
                                                break;
                                            case "msgid":
                                                entry.Msgid += deQuote(line);
                                                if (entry.Obsolete) {
                                                    entry.sb.AppendLine("#~ " + line);
                                                } else {
                                                    entry.sb.AppendLine(line);
                                                }
                                                break;
                                            case "msgid_plural":
                                                entry.MsgidPlural += deQuote(line);
                                                entry.sb.AppendLine(line);
                                                break;
                                            case "msgstr":
                                                // Continues the most recent msgstr form, which the
                                                // msgstr block guarantees exists.
                                                entry.Msgstr[entry.Msgstr.Count - 1] += deQuote(line);
                                                if (entry.Obsolete && !configuration.ImportObsoleteEntries) {
                                                    entry.sb.AppendLine("#~ " + line);
                                                }
                                                break;
                                        }
                                    } else {
                                        // Other lines, such as "#|" previous-source lines and
                                        // blank lines, are kept in the skeleton unchanged.
                                        entry.sb.AppendLine(line);
                                    }
                                }
                            } while (line != null);
                        }
                    }
                }
                result.Sections = sections;
                if (WSEntries.Count > 0) {
                    StringBuilder sbEmitNotEmittedEntriesWS = new StringBuilder();
                    foreach (int i in WSEntries) {
                        sbEmitNotEmittedEntriesWS.Append(" " + i + ",");
                    }
                    // Example: line numbers 12 and 40 first give " 12, 40," and then " 12, 40"
                    // once the final comma is removed.
                    int indexOfCommaToErase = sbEmitNotEmittedEntriesWS.ToString().LastIndexOf(',');
                    if (indexOfCommaToErase >= 0) {
                        sbEmitNotEmittedEntriesWS.Remove(indexOfCommaToErase, 1);
                    }
                    pbio.ProgressListener.LogWarningLocalized(
                        ExceptionMessageSources.DocConversion,
                        "POFilter.Warning.AllWSEntriesSkipped",
                        sbEmitNotEmittedEntriesWS.ToString()
                    );
                }
                if (WSEntriesWithSourceCopiedToTarget.Count > 0) {
                    StringBuilder sbEmitNotEmittedEntriesWSSourceCopiedToTarget = new StringBuilder();
                    foreach (int i in WSEntriesWithSourceCopiedToTarget) {
                        sbEmitNotEmittedEntriesWSSourceCopiedToTarget.Append(" " + i + ",");
                    }
                    int indexOfCommaToErase = sbEmitNotEmittedEntriesWSSourceCopiedToTarget.ToString().LastIndexOf(',');
                    if (indexOfCommaToErase >= 0) {
                        sbEmitNotEmittedEntriesWSSourceCopiedToTarget.Remove(indexOfCommaToErase, 1);
                    }
                    pbio.ProgressListener.LogWarningLocalized(
                        ExceptionMessageSources.DocConversion,
                        "POFilter.Warning.AllWSSourceCopiedToTarget",
                        sbEmitNotEmittedEntriesWSSourceCopiedToTarget.ToString()
                    );
                }

                List<TagDefinitionAttribute> attributes = new List<TagDefinitionAttribute>();
                // Declares the "v" inline element with a "val" attribute, and the formatting
                // options below are taken from the configuration.
                attributes.Add(new TagDefinitionAttribute("val", true, true, false, true));
                result.TagDefinition = new TagDefinition(new List<TagDefinitionElement>() { new TagDefinitionElement("v", TagDefinitionElement.RequiredType.Optional, attributes) },
                    configuration.SupportsBasicFormating, configuration.SupportsSuperSubScript, configuration.SupportsXmlCommands, false, false);
                result.ConfigAfterImport = configuration;

                result.PreviewSucceeded = PreviewState.Success;

                if (pbio.CreatePreview) {
                    try
                    {
                        // The preview reads the skeleton that was just written, so it must run
                        // after the using blocks above have closed that file.
                        createPreviewFile(skeletonFileName, Path.Combine(pbio.PreviewStorageDir, "doc.htmlp"), configuration);
                        createItagFile(pbio.PreviewStorageDir);
                        copyPreviewCssToFolder(pbio.PreviewStorageDir);
                        result.PreviewSucceeded = PreviewState.ValidPreviewExists;
                        result.PreviewCreationError = null;

                    }
                    catch (Exception e)
                    {
                        // A failed preview does not fail the import; the error is returned to the
                        // caller and the state stays Success.
                        result.PreviewCreationError = e;
                        result.PreviewSucceeded = PreviewState.Success; //we keep on...
                    }
                }

                // Stores the line terminator and encoding detected above next to the skeleton;
                // ExportDocument reads them back with ReadDataFromFile.
                PEI.WriteDataToFile(pbio.SkeletonStorageDir);

                return result;
            }
        }

        /// <summary>
        /// There is no trivial way of finding out whether a block or an entry has ended by reading only one
        /// former and one upcoming line. To decide, important questions should be asked about those lines
        /// respectively.
        /// Duplicates checking in semantically equivalent cases caused by spec violation in input file, that
        /// way we shouldn't need redundant extra checks for invalid combinations.
        /// </summary>
        private bool reachedEndOfEntry(string prevLine, string line, string block, POEntry currentEntry, PeekableStreamReaderAdapter psr) {
            // The end of the file closes any entry. An msgctxt line also closes an entry whose
            // msgid is empty, which is how the header ends when no blank line follows it.
            if (line == null || (currentEntry.Msgid == String.Empty && line.StartsWith("msgctxt"))) {
                return true;
            }
            // A blank line after a non-blank line usually ends the entry. The peek allows two
            // exceptions: a blank line between msgid and msgstr, and a blank line before a quoted
            // msgstr continuation.
            if (prevLine != "" && line == "") { //Line is null when parsing reaches end of file
                string nextLine = psr.PeekLine();
                if (block == "msgid" && nextLine != null && nextLine.StartsWith("msgstr")) {
                    return false;
                }
                if (block == "msgstr" && nextLine != null && nextLine.StartsWith("\"")) {
                    return false;
                }
                return true;
            }
            // With no blank line, the entry ends only when an msgstr block is followed by a line
            // that can only start a new entry.
            return isMsgstrFollowedByEntryBreakerLine(block, line);
        }

        private bool isMsgstrFollowedByEntryBreakerLine(string block, string line) {
                // Every comment, flag, msgctxt or msgid prefix counts as the start of a new entry
                // once a msgstr has been read; the end of the file, where line is null, is not
                // counted here.
                return (block == "msgstr" && line != null && (line.StartsWith("#~ ") ||
                        line.StartsWith("# ") ||
                        line.Equals("#") ||
                        line.StartsWith("#. ") ||
                        line.StartsWith("#: ") ||
                        line.StartsWith("#, ") ||
                        line.StartsWith("msgctxt ") ||
                        line.StartsWith("msgid ")));
        }

        private void createItagFile(string previewDir) {
            // Copies each dictionary pair into an inline-tag preview record and saves the list
            // into the preview folder.
            List<ITagPreviewInfo> saveInfo = new List<ITagPreviewInfo>(UsedITagsForPreview.Count);

            foreach(var kvp in UsedITagsForPreview) {
                ITagPreviewInfo itag = new ITagPreviewInfo(kvp.Key, kvp.Value);
                saveInfo.Add(itag);
            }

            MemoQITagReplacementHelper.SaveITagConversationTable(previewDir, saveInfo);
        }

        /// <summary>
        /// Reads a doc.mrd file and writes a preview file.
        /// </summary>
        private static void createPreviewFile(string skeletonPath, string previewPath, POConfig configuration) {
            IFileSystem fsys = DocConverterFileSystem.Default;
            // Reads the skeleton rather than the source file, so the label numbers in the preview
            // are the ones that import assigned.
            using (FileSystemStream fsr = fsys.File.OpenRead(skeletonPath))
            using (StreamReader sr = new StreamReader(fsr))
            using (FileSystemStream fsw = fsys.File.Create(previewPath))
            using (StreamWriter sw = new StreamWriter(fsw)) {
                OpenPreviewFile(sw);

                sw.WriteLine("<table class=\"previewTable\">");

                string line = null;
                string prevLine = null;

                List<string> entryLines = new List<string>();

                do {
                    prevLine = line;
                    line = sr.ReadLine();

                    // An entry ends at the first blank line after content, or at the end of the
                    // file, which mirrors how the skeleton was written.
                    if (line == null || (prevLine != String.Empty && line == String.Empty)) { // If there are 2 NLs in a row, it means we reached a new  entry
                        // Obsolete entries are filtered in import output.
                        if (configuration.ImportObsoleteEntries) {
                            // When obsolete entries were imported, their "#~ " prefixes are
                            // removed so they are found like normal entries; otherwise their lines
                            // keep the prefix and match nothing below.
                            entryLines = entryLines.Select(s => s.StartsWith("#~ ") ? s.Substring(3) : s).ToList();
                        }

                        string msgid = null;
                        string msgid_plural = null;
                        List<string> extractedComments = new List<string>();
                        List<int> msgstrIndex = new List<int>();
                        foreach (string entryLine in entryLines) {
                            if (entryLine.StartsWith("msgid ")) {
                                msgid = removePOEscape(findValue(entryLine));
                            }
                            if (entryLine.StartsWith("msgid_plural ")) {
                                msgid_plural = removePOEscape(findValue(entryLine));
                            }
                            if (entryLine.StartsWith("msgstr") && entryLine.Contains(":MEMOQLABEL_TARGET_")) {
                                string searchMatch = entryLine.Substring(entryLine.IndexOf(":MEMOQLABEL_TARGET_") + ":MEMOQLABEL_TARGET_".Length);
                                // Takes the first number after the target label. Example:
                                // "msgstr[1] " plus the target label with 7 gives 7.
                                int labelNo = int.Parse(Regex.Match(searchMatch, @"\d+").Value);
                                msgstrIndex.Add(labelNo);
                            }
                            if (entryLine.StartsWith("#. ")) {
                                extractedComments.Add(entryLine.Substring(3));
                            }
                        }
                        entryLines = new List<string>();
                        // The header has an empty msgid and is not shown in the preview.
                        if(!string.IsNullOrEmpty(msgid)) { //Ignore header
                            // An entry without a plural source must not carry several target
                            // labels; that case throws, and the exception ends up as the preview
                            // error.
                            if(msgid_plural == null && msgstrIndex.Count > 1) {
                                throw new Exception();
                            }
                            addEntryToPreview(msgid, msgid_plural, msgstrIndex, extractedComments, sw);
                        }
                    } else {
                        if (line.StartsWith("\"")) {
                            if(entryLines.Count == 0 || !entryLines.Last().EndsWith("\"")) {
                                throw new Exception("Invalid skeleton file");
                            }
                            // Merges a continuation into the line before it. Example: msgid "" and
                            // "Hello" become msgid Hello" and findValue then returns Hello. A
                            // continuation with no earlier quoted line throws.
                            entryLines[entryLines.Count - 1] = entryLines.Last().TrimEnd('"') + line.TrimStart('"');
                        } else {
                            entryLines.Add(line);
                        }
                    }
                } while (line != null);

                sw.WriteLine("</table>");

                ClosePreviewFile(sw);
            }
        }

        /// <summary>
        /// Writes one HTML row with source and translation tables. Source text and extracted
        /// comments are escaped with SecurityElement.Escape, and each translation cell holds only a
        /// placeholder carrying its label number. msgstrIndex must have at least one entry.
        /// </summary>
        private static void addEntryToPreview(string msgid, string msgid_plural, List<int> msgstrIndex, List<string> extractedComments, StreamWriter sw) {
            sw.WriteLine("<tr><td>");
            sw.WriteLine("<table class=\"sourceTable\">");
            sw.WriteLine("<tr class=\"sourceHeader\"><th colspan=\"2\">{0}</th></tr>", "Source");
            sw.WriteLine("<tr class=\"msgid\"><td width=\"80px\">{0}</td><td>{1}</td></tr>", "Singular", SecurityElement.Escape(msgid));
            if(!string.IsNullOrEmpty(msgid_plural)) {
                sw.WriteLine("<tr class=\"msgid_plural\"><td width=\"80px\">{0}</td><td>{1}</td></tr>", "Plural", SecurityElement.Escape(msgid_plural));
            }
            sw.WriteLine("</table>");
            sw.WriteLine("<table class=\"targetTable\">");
            sw.WriteLine("<tr class=\"targetHeader\"><th colspan=\"2\">{0}</th></tr>", "Translation");
            sw.WriteLine("<tr class=\"msgstr\"><td width=\"80px\">{0}</td><td><span data-labIdx=\"{1}\">LAB{1}</span></td></tr>", "Singular", msgstrIndex[0]);
            // Plural rows are numbered from 1, matching the msgstr[n] indexes.
            for (int i = 1; i < msgstrIndex.Count; i++) {
                sw.WriteLine("<tr class=\"msgstr\"><td width=\"80px\">{0}</td><td><span data-labIdx=\"{1}\">LAB{1}</span></td></tr>", "Plural " + i, msgstrIndex[i]);
            }
            sw.WriteLine("</table>");
            if(extractedComments.Count > 0) {
                sw.WriteLine("<table class=\"extractedCommentTable\">");
                sw.WriteLine("<tr><td colspan=\"2\">");
                sw.WriteLine("<span class=\"extractedCommentHeader\">{0}</span>", "Extracted comment:");
                sw.WriteLine("<ul>");
                foreach (var comment in extractedComments) {
                    sw.WriteLine("<li>{0}</li>", SecurityElement.Escape(comment));
                }
                sw.WriteLine("</ul></td></tr>");
                sw.WriteLine("</table>");
            }
            sw.WriteLine("</td></tr>");
        }
        
        private static void OpenPreviewFile(StreamWriter sw) {
            // Output is buffered and flushed here and in ClosePreviewFile.
            sw.AutoFlush = false;
            sw.WriteLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">");
            sw.WriteLine("<html xmlns=\"http://www.w3.org/1999/xhtml\">");
            sw.WriteLine("<head>");
            sw.WriteLine("\t<meta content=\"text/html; charset=utf-8\" http-equiv=\"Content-Type\" />");
            // The stylesheet link relies on copyPreviewCssToFolder writing POPreview.css into the
            // same folder.
            sw.WriteLine("\t<link href=\"POPreview.css\" rel=\"stylesheet\" type=\"text/css\" />");
            sw.WriteLine("</head>");
            sw.WriteLine("<body>");
            sw.Flush();
        }

        private static void ClosePreviewFile(StreamWriter sw) {
            sw.WriteLine("</body>");
            sw.WriteLine("</html>");
            sw.Flush();
        }


        private static void copyPreviewCssToFolder(string path) {
            IFileSystem fsys = DocConverterFileSystem.Default;
            using (FileSystemStream fsw = fsys.File.Create(Path.Combine(path, "POPreview.css")))
            using (StreamWriter sw = new StreamWriter(fsw)) {
                // The stylesheet text comes from the embedded resources.
                sw.Write(Properties.Resources.POPreview);
            }
        }


        /// <summary>
        /// This method writes a given general entry to the written skeleton and the <see cref="TranslatableSection"/> list.
        /// <list type="bullet">
        /// <item>We recommend to read the .po format in English in the <a href="https://www.gnu.org/software/gettext/manual"> official GNU gettext documentation</a> (8 user guide) to fully understand the meaning behind the previously described writing process</item>
        /// </list>
        /// </summary>
        private void processGeneralEntry(POEntry entry, POConfig configuration, StreamWriter sw, ref int partLabelNumber, List<TranslatableSection> sections, ParagraphBasedImportOptions pbio, bool firstAndOnlyNL, bool lastLine) {

            // Normalization happens before the sections are built, so both the section text and
            // the whitespace split below use the collapsed strings.
            if (configuration.NormalizeWhitespace) {
                entry.Msgid = normalizeString(entry.Msgid);
                if (!string.IsNullOrEmpty(entry.MsgidPlural)) {
                    entry.MsgidPlural = normalizeString(entry.MsgidPlural);
                }
                for (int i = 0; i < entry.Msgstr.Count; i++) {
                    entry.Msgstr[i] = normalizeString(entry.Msgstr[i]);
                }
            }
            string newBlock = entry.Msgid;
            // Assumes the entry has at least one msgstr, as every translatable entry should.
            string newTargetBlock = entry.Msgstr[0];

            //translatable section
            SectionText source = new SectionText();
            AddInlineTags(newBlock, source);
            SectionText target = new SectionText();
            AddInlineTags(newTargetBlock, target);

            SectionText beginning;
            SectionText ending;
            // The whitespace is taken from the target when it has visible characters, and from the
            // source otherwise; it is stored in the section meta and removed from both texts.
            getBeginningAndEndingWSs(source, target, out beginning, out ending); // needed because i sandwich <mq:ch> between regular content.
            removeBeginningAndEndingWSs(source); // Here it's OK.
            removeBeginningAndEndingWSs(target);

            if (pbio.MustNotEmitBreakingWS) {
                // Tabs and CR LF pairs become mq:ch inline tags, so no breaking whitespace remains
                // as plain text.
                cleanupChars(source);
                cleanupChars(target);
            }

            // An empty translation gives a section without a target, and then
            // SegmentUntraslatedContent can request explicit segmentation.
            target = string.IsNullOrEmpty(newTargetBlock) ? null : target;
            TranslatableSection translatableSection = new TranslatableSection(source, target,
                    configuration.SegmentUntraslatedContent && target == null ? SectionSegmentationMode.Explicit : SectionSegmentationMode.Unspecified,
                    SectionSplitJoinMode.Unspecified, true);

            SectionMeta meta = translatableSection.CreateNewMeta(false, source.Length, target == null ? -1 : target.Length, SectionSegmentationMode.SetToDefaultAndLocked, SectionSplitJoinMode.SetToDefaultAndLocked);
            // The part label links this section to its target label line in the skeleton;
            // ExportDocument relies on this link to find the section.
            meta.PartLabels.Add(partLabelNumber);
            meta.StartingWs = beginning;
            meta.EndingWs = ending;


            if (configuration.MapGettextStatusesOnImport) {
                // Flags are split on commas and trimmed, so "fuzzy, c-format" is recognised as
                // fuzzy. Sections without a target always get state 0.
                if(entry.Flags != null && entry.Flags.Split(',').Select(x => x.Trim()).Contains("fuzzy")) {
                    meta.TranslationState = target == null ? (ushort)0 : MapImportState("fuzzy", configuration);
                }
                else {
                    meta.TranslationState = target == null ? (ushort)0 : MapImportState("non-fuzzy", configuration);
                }
            }

            #region Comments
            //Add translator comment if applicable
            StringBuilder translatorCommentSB = new StringBuilder();
            if (configuration.ImportExportTraslatorComments) {
                for (int i = 0; i < entry.TranslatorComments.Count; i++) {
                    string comment = entry.TranslatorComments[i];
                    // Comments are joined with newlines and no trailing one, so three comment
                    // lines give two line breaks.
                    translatorCommentSB.Append(comment);
                    if(i != entry.TranslatorComments.Count - 1) {
                         translatorCommentSB.AppendLine(); //Only readd NL if there is more than 1 NL!
                    }
                }
                if(!string.IsNullOrEmpty(translatorCommentSB.ToString())) {
                    meta.AddComment(
                        new Comment(translatorCommentSB.ToString(),
                                            RentaZoResourceManager.Instance.GetString("DocConverters." + this.ToString()),
                                            new TimeStamp(DateTime.Now.ToUniversalTime()), 
                                            0,
                                            Comment.OriginConverter,
                                            Comment.RowAndGroup), true);
                }
            }
            #endregion

            string extractedStructuralContext = entry.Msgctxt;
            string structuralContext = extractedStructuralContext;

            if(!string.IsNullOrEmpty(entry.MsgidPlural) && configuration.AssignIndividualIDsToPluralForms) { // We need plural counters for the first entry just for consitency.
                // Example: a context "menu" with a first plurality description D becomes "menu_D";
                // plural form n later uses description n, as long as one exists.
                structuralContext = structuralContext + "_" + configuration.PluralityComments[0].Description;
            }
            meta.StructuralContext = structuralContext;
            if(configuration.UseMsgctxtAsContextID) {
                meta.Context = structuralContext;
            }

            // Only the first translatable entry writes a blank line in front of itself; later ones
            // rely on the blank line the previous entry wrote at its end.
            if (!firstAndOnlyNL) {
                sw.WriteLine();
            }
            // Newline characters are trimmed from the ends so the skeleton has no stray blank
            // lines, which would split the entry in createPreviewFile and in export.
            sw.WriteLine(entry.sb.ToString().Trim(Environment.NewLine.ToCharArray()));

            string msgStrType = "msgstr";
            if (entry.Obsolete) {
                // Obsolete entries get "#~ " in front of their target labels; export removes it
                // only when the section was translated.
                msgStrType = "#~ " + msgStrType;
            }

            if(!string.IsNullOrEmpty(entry.MsgidPlural)) {
                // Plural entries use an indexed msgstr[0], while singular ones use plain msgstr,
                // so export can write back the same keyword before the quoted text.
                sw.WriteLine(msgStrType + "[0] :MEMOQLABEL_TARGET_{0}", partLabelNumber);
            } else {
                sw.WriteLine(msgStrType + " :MEMOQLABEL_TARGET_{0}", partLabelNumber);
            }
            
            sections.Add(translatableSection);

            partLabelNumber++;

            #region Add plural
            if (!String.IsNullOrEmpty(entry.MsgidPlural)) {
                // Example: msgstr[0], msgstr[1] and msgstr[2] give two extra forms.
                // GeneratePluralEntries instead uses the configured plurality count and leaves
                // targets empty when the file has fewer forms.
                int extraPluralityIterations = entry.Msgstr.Count - 1;
                if(configuration.GeneratePluralEntries) {
                    extraPluralityIterations = configuration.PluralityCount;
                }
                for (int i = 0; i < extraPluralityIterations; i++) {
                    #region Source and Targret Text
                    SectionText pSource = new SectionText();
                    AddInlineTags(entry.MsgidPlural, pSource);
                    SectionText pTarget = new SectionText();
                    // A plural form with no msgstr in the file keeps an empty target text.
                    if (entry.Msgstr.Count - 1 > i) {
                        AddInlineTags(entry.Msgstr[i + 1], pTarget);
                    }

                    SectionText pbeginning;
                    SectionText pending;
                    getBeginningAndEndingWSs(pSource, pTarget, out pbeginning, out pending);
                    removeBeginningAndEndingWSs(pSource);
                    removeBeginningAndEndingWSs(pTarget);
                    if (pbio.MustNotEmitBreakingWS) {
                        cleanupChars(pSource);
                        cleanupChars(pTarget);
                    }
                    #endregion



                    #region Parsing
                    // Every plural form loses its target when the singular translation is empty,
                    // and the segmentation mode below also follows the singular target.
                    pTarget = string.IsNullOrEmpty(newTargetBlock) ? null : pTarget; // Plurals would ruin our ability to do this, as their translation_state is not set in XLIFF meta.
                    TranslatableSection pTranslatableSection = new TranslatableSection(pSource, pTarget,
                            configuration.SegmentUntraslatedContent && target == null ? SectionSegmentationMode.Explicit : SectionSegmentationMode.Unspecified,
                            SectionSplitJoinMode.Unspecified, true);


                    SectionMeta pMeta = pTranslatableSection.CreateNewMeta(false, pSource.Length, pTarget == null ? -1 : pTarget.Length, SectionSegmentationMode.SetToDefaultAndLocked, SectionSplitJoinMode.SetToDefaultAndLocked);
                    pMeta.PartLabels.Add(partLabelNumber);
                    pMeta.StartingWs = pbeginning;
                    pMeta.EndingWs = pending;

                    if (configuration.MapGettextStatusesOnImport) {
                        // Plural forms copy the singular state because gettext keeps one flags
                        // line per entry.
                        pMeta.TranslationState = meta.TranslationState; // Plural entries cannot have different statuses compared to their singular counterparts.
                    }

                    if(!string.IsNullOrEmpty(translatorCommentSB.ToString())) {
                        pMeta.AddComment(
                            new Comment(translatorCommentSB.ToString(), 
                                RentaZoResourceManager.Instance.GetString("DocConverters." + this.ToString()), 
                                new TimeStamp(DateTime.Now.ToUniversalTime()), 
                                0,
                                Comment.OriginConverter,
                                Comment.RowAndGroup), true);
                    }
                        
                    structuralContext = extractedStructuralContext;

                    if (configuration.AssignIndividualIDsToPluralForms && i+1 < configuration.PluralityComments.Count) { // We need plural counters for the first entry just for consitency.
                        structuralContext = structuralContext + "_" + configuration.PluralityComments[i + 1].Description;
                    }
                    pMeta.StructuralContext = structuralContext;
                    if (configuration.UseMsgctxtAsContextID) {
                        pMeta.Context = structuralContext;
                    }

                    #endregion

                    // Example: when the singular got label 5, two plural forms write msgstr[1]
                    // with label 6 and msgstr[2] with label 7.
                    sw.WriteLine(msgStrType + "[{0}] :MEMOQLABEL_TARGET_{1}", i + 1, partLabelNumber);
                    sections.Add(pTranslatableSection);

                    partLabelNumber++;
                }
            }
            #endregion
            // Every entry except the one at the end of the file closes with a blank line, which
            // separates it from the next entry in the skeleton.
            if (!lastLine) { // We do not want to write an other line after file (EOF), that's why this is handled like this.
                sw.WriteLine();
            }
        }

        private static void getBeginningAndEndingWSs(SectionText source, SectionText target, out SectionText beginning, out SectionText ending) {
            // Falls back to the source when the target is empty or all whitespace, so the
            // whitespace of untranslated text still comes from the source.
            if (target.Length > 0 && target.Chars.Any(c => c.Char != null && !CharType.IsWhiteSpace((char) c.Char))) {
                getBeginningAndEndingWSs(target, out beginning, out ending);
            } else {
                getBeginningAndEndingWSs(source, out beginning, out ending);
            }
        }

        /// <summary>
        /// Returns empty <paramref name="beginning"/> and <paramref name="ending"/> if there is no leading nor 
        /// trailing whitespace.
        /// </summary>
        private static void getBeginningAndEndingWSs(SectionText text, out SectionText beginning, out SectionText ending) {
            beginning = new SectionText();
            ending = new SectionText();

            int i = 0;
            // Leading whitespace ends at the first non-whitespace character or inline tag.
            // Example: "  Hi " gives a beginning of two spaces and an ending of one space.
            while (i < text.Length && text.Chars[i].Char != null && CharType.IsWhiteSpace((char) text.Chars[i].Char)){
                beginning.AppendString(text.Chars[i].Char.ToString(), false, false, false, false, false);
                i++;
            }

            // When the text is all whitespace, all of it is in beginning and ending stays empty,
            // so nothing is counted twice.
            if (i < text.Length) {
                i = text.Length - 1;
                var tmp = new List<char>();
                while (i > 0 && text.Chars[i].Char != null && CharType.IsWhiteSpace((char) text.Chars[i].Char)) {
                    tmp.Add((char)text.Chars[i].Char);
                    i--;
                }
                // The trailing characters were collected from the end backward, so they are
                // reversed back into reading order.
                tmp.Reverse();
                foreach (var c in tmp) {
                    ending.AppendString(c.ToString(), false, false, false, false, false);
                }
            }
        }

        private static void removeBeginningAndEndingWSs(SectionText text) {
            // The trimming stops at an inline tag, because tag items have no Char, so tags at the
            // edges keep their surrounding whitespace.
            while (text.Length > 0 && text.Chars.First().Char != null && CharType.IsWhiteSpace((char)text.Chars.First().Char)) {
                text.Chars.RemoveAt(0);
            }
            while (text.Length > 0 && text.Chars.Last().Char != null && CharType.IsWhiteSpace((char)text.Chars.Last().Char)) {
                text.Chars.RemoveAt(text.Length - 1);
            }
        }

        /// <summary>
        /// From .po to TD RFC
        /// </summary>
        private static string removePOEscape(string s) {
            // Only the quote escape is undone; other escapes such as \n stay as two literal
            // characters in the section text.
            s = s.Replace("\\\"", "\"");
            return s;
        }

        /// <summary>
        /// From TD RFC to .po
        /// .po quote to quote escaping rule
        /// Is the exact pair of this method: <see cref="removePOEscape"/>
        /// </summary>
        private static string addPOEscape(char ch) {
            if (ch == '"') {
                // The inverse of removePOEscape: a plain quote becomes a backslash and a quote.
                return "\\\"";
            } else {
                return ch.ToString();
            }
        }
        private static string addPOEscape(string str) {
            return str.Replace("\"", "\\\"");
        }

        /// <summary>
        /// Splits text around printf-style % directives. Example: "a %s b" gives "a ", "%s" and "
        /// b", while a % at the end stays in the text.
        /// </summary>
        private static List<string> BreakStringAlongVarsAndEscape(string sourceText) {
            List<string> retVal = new List<string>();
            if (string.IsNullOrEmpty(sourceText)) {
                return retVal;
            }
            retVal.Add("");
            Regex regExLetter = new Regex(@"\w");
            for (int i = 0; i < sourceText.Length; ++i) {
                if (sourceText[i] == '%' && sourceText.Length != (i + 1) && regExLetter.IsMatch(sourceText[i + 1].ToString())) {
                    retVal.Add("%" + sourceText[i + 1].ToString());
                    retVal.Add("");
                    i++;
                    continue;
                }
                retVal[retVal.Count - 1] = retVal[retVal.Count - 1] + sourceText[i];
            }
            return retVal;
        }

        private void AddInlineTags(string sourceText, SectionText text) {
            if (string.IsNullOrEmpty(sourceText)) {
                return;
            }
            // Appends the value as plain characters with quote escapes removed; null or empty
            // input adds nothing.
            text.AppendString(removePOEscape(sourceText), false, false, false, false, false);
        }

        private static string createFormattedTranslatorComment(List<string> TranslatorComments) {
            StringBuilder ret = new StringBuilder();
            foreach (string comment in TranslatorComments) {
                // A comment equal to the platform newline becomes a bare "#"; every other comment
                // is written back after "# ".
                if (comment.Equals(Environment.NewLine)) {
                    ret.AppendLine("#");
                } else {
                    ret.AppendLine("# " + comment);
                }
            }
            return ret.ToString();
        }

        private void cleanupChars(SectionText cs) {
            // Tabs and CR LF pairs get an mq:ch tag with the percent-encoded character as val, for
            // example %09 for a tab; export decodes this with Uri.UnescapeDataString.
            for (int i = 0; i != cs.Length; i++) {
                SectionChar schar = cs.Chars[i];
                if (schar.Char != null) {
                    switch (schar.Char) {
                        case '\t':
                            SectionAttribute attribte = new SectionAttribute("val", Uri.EscapeUriString("\t"));
                            SectionTag tag = new SectionTag(SectionTag.Types.Empty, "mq:ch");
                            tag.Attributes.Add(attribte);
                            cs.Chars[i].ITag = tag;
                            break;
                        case '\r':
                            // A CR must be followed by LF, otherwise an ApplicationException ends
                            // the conversion of this entry.
                            if (i + 1 == cs.Length || cs.Chars[i + 1].Char == null || cs.Chars[i + 1].Char != '\n') {
                                throw new ApplicationException("Standalone \\r found in collected content; should be followed by \\n");
                            }
                            // The LF is removed so that the single item carrying the tag stands
                            // for the whole CR LF pair.
                            cs.Chars.RemoveAt(i + 1);
                            attribte = new SectionAttribute("val", Uri.EscapeUriString("\r\n"));
                            tag = new SectionTag(SectionTag.Types.Empty, "mq:ch");
                            tag.Attributes.Add(attribte);
                            cs.Chars[i].ITag = tag;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        private static ushort MapImportState(string POState, POConfig config) {
            string rentaZoState = null; //Not yet known state
            // The loop has no break, so when several mappings match the state, the last one wins;
            // no match leaves the name null.
            foreach(var state in config.PORentaZoStateMapping) {
                if(state.POState == POState) {
                    rentaZoState = state.RentaZoState;
                }
            }
            // The mapped name is resolved by reflection to a static ushort field of
            // TranslationStates; when no field has that name, the state is 0.
            foreach (var f in typeof(TranslationStates).GetFields()) {
                if(f.IsStatic && f.FieldType == typeof(ushort) && f.Name == rentaZoState) {
                    return (ushort) f.GetValue(null);
                }
            }
            return 0;
        }

        private static String normalizeString(String attval) {
            // Trims whitespace at both ends, then collapses each run of inner whitespace into one
            // space. Example: "  a \t b  " becomes "a b".
            while (attval.Length > 0 && CharType.IsWhiteSpace(attval[0])) {
                attval = attval.Remove(0, 1);
            }
            while (attval.Length > 0 && CharType.IsWhiteSpace(attval[attval.Length - 1])) {
                attval = attval.Remove(attval.Length - 1, 1);
            }

            StringBuilder result = new StringBuilder();
            for (int i = 0; i < attval.Length; ++i) {
                if (!CharType.IsWhiteSpace(attval[i])) {
                    result.Append(attval[i]);
                } else {
                    result.Append(' ');

                    // The empty loop skips the rest of the whitespace run, so only one space is
                    // written for the whole run.
                    for (; i < attval.Length - 1 && CharType.IsWhiteSpace(attval[i + 1]); ++i) {
                    }
                }
            }
            return result.ToString();
        }

        private static string deQuote(string s) {
            // Removes at most one quote at each end, so "\"abc\"" becomes abc and a lone quote
            // becomes an empty string.
            if(s.StartsWith("\"")) {
                s = s.Substring(1);
            }
            if(s.EndsWith("\"")) {
                s = s.Substring(0, s.Length - 1);
            }
            return s;
        }


        /// <summary>
        /// Takes a line like 
        /// "msgstr "mi van?""
        /// and returns
        /// "mi van?"
        /// </summary>
        private static String findValue(String line) {
            // Everything after the first space is the value. Example: msgstr[2] "x" gives x, and
            // the keyword with any index is dropped.
            String value = line.Substring(line.IndexOf(" ") + 1);
            value = deQuote(value);
            return value;
        }

        private static int getSectionIndexByPartNumber(int currentIndex, int partLabelNumber, List<TranslatableSection> sections) {
            // The search only moves forward from the current index, so the labels must appear in
            // the skeleton in the same order as the sections. A starting index past the end throws
            // ArgumentException.
            if (currentIndex >= sections.Count) {
                throw new ArgumentException();
            }
            while (currentIndex < sections.Count) {
                // Only the first meta of each section is checked for the label number.
                if (sections[currentIndex].MetaList[0].PartLabels.Contains(partLabelNumber)) {
                    return currentIndex;
                }
                currentIndex++;
            }
            throw new Exception("Invalid section reference in PO skeleton file.");
        }

        public override void ExportDocument(List<TranslatableSection> sections, ParagraphBasedDocumentExportInfo docExportInfo, ParagraphBasedConverterConfigBase configBase) {
            var configuration = configBase as POConfig;

            if (configuration == null) {
                throw new ArgumentException();
            }

            string skeletonFileName = Path.Combine(docExportInfo.SkeletonStorageDir, "doc.mrd");

            PoExportInfo poExportInfo = new PoExportInfo();
            // Reads back the line terminator and encoding saved during import; every line below is
            // ended with that terminator instead of the platform newline.
            poExportInfo.ReadDataFromFile(docExportInfo.SkeletonStorageDir);

            string lineTerminator = poExportInfo.LineTerminator;
            using (FileSystemStream fsr = FileSystem.File.OpenRead(skeletonFileName))
            using (StreamReader sr = new StreamReader(fsr))
            using (FileSystemStream fsw = FileSystem.File.Create(docExportInfo.TargetPath))
            using (StreamWriter sw =  poExportInfo.EncodingFileFound ? new StreamWriter(fsw, poExportInfo.FileEncoding): new StreamWriter(fsw)) {
                string line = "";
                bool gotFirstNewline = false;

                // The offset is written without its colon, so "+02:00" becomes "+0200", which is
                // the usual PO-Revision-Date layout.
                string updatedDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm") + DateTime.Now.ToString("zzz").Replace(":", "");
                // The first loop copies the header until its first blank line, stopping early at
                // any label line.
                while ((line = sr.ReadLine()) != null && line != String.Empty) {
                    if (line.StartsWith("\"PO-Revision-Date:")) {
                        sw.Write("\"PO-Revision-Date: {0}\\n\"{1}", updatedDateTime, lineTerminator); // Make sure the revision date is updated to export time
                    }
                    else if (line.StartsWith("\"Plural-Forms:") && configuration.GeneratePluralEntries) //update num forms and forms when plural field is used
                    {
                        // Plurality count 0 or 1 gives nplurals 2, a count of 2 gives 3, and any
                        // other value keeps 3. The formula is the description of the first
                        // PluralFormulas item with a matching form, or empty when none matches.
                        int nplurals = 3;
                        switch (configuration.PluralityCount) {
                            case 0:
                            case 1:
                                nplurals = 2;
                                break;
                            case 2:
                                nplurals = 3;
                                break;
                        }
                        string pluralForms = "";
                        foreach (PluralFormDescription pfd in configuration.PluralFormulas) {
                            if (pfd.PluralForm == configuration.PluralityCount) {
                                pluralForms = pfd.Description;
                                break;
                            }
                        }
                        sw.Write("\"Plural-Forms: nplurals={0}; {1};\\n\"{2}", nplurals, pluralForms, lineTerminator);
                    }
                    else {
                        if (line.StartsWith(":MEMOQLABEL_")) {
                            break;
                        }
                        sw.Write(line + lineTerminator);
                    }
                    gotFirstNewline = true;
                }

                
                

                // The blank line after the header is written only when the header loop ended on
                // that blank line after copying at least one line.
                if(line == String.Empty && gotFirstNewline){
                    sw.Write(lineTerminator);
                }

                int partLbalNumber = 0;
                bool allowLineJump = false;

                while ((line = sr.ReadLine()) != null) {
                    // Blank lines separate entries, so they are copied as is and end any
                    // obsolete-prefix stripping started in the previous entry.
                    if (line == String.Empty) {
                        sw.Write(lineTerminator);
                        allowLineJump = false;
                        continue;
                    }

                    if (allowLineJump && line.StartsWith("#~ ")) {
                        line = line.Substring(3);
                    }

                    // For an obsolete entry that was imported and may change state, a translated
                    // section, with a state other than 0, makes the following "#~ " lines of the
                    // entry lose their prefix.
                    if (line.StartsWith(":MEMOQLABEL_OBSOLETE_") && configuration.ImportObsoleteEntries && configuration.ChangeObsolete) {
                        string searchMatch = line;
                        int labelNo = int.Parse(Regex.Match(searchMatch, @"\d+").Value);
                        partLbalNumber = getSectionIndexByPartNumber(partLbalNumber, labelNo, sections);
                        var target = sections[partLbalNumber].MetaList[0];
                        allowLineJump = (target.TranslationState != 0);
                        continue;
                    }

                    // The label line itself is dropped. Each comment not marked deleted is written
                    // back as "# " lines, split on both CRLF and LF, in place of the original
                    // comment lines.
                    if (configuration.ImportExportTraslatorComments && line.StartsWith(":MEMOQLABEL_COMMENT_")) {
                        string searchMatch = line;
                        int labelNo = int.Parse(Regex.Match(searchMatch, @"\d+").Value);
                        partLbalNumber = getSectionIndexByPartNumber(partLbalNumber, labelNo, sections);
                        var target = sections[partLbalNumber].MetaList[0];
                        foreach (CommentEntry ce in target.RowLevelComments) {
                            if(!ce.IsDeleted) {
                                String[] commentLines = ce.Text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
                                foreach (string commentLine in commentLines) {
                                    sw.Write("# {0}{1}", commentLine, lineTerminator);
                                }
                            }
                        }
                        continue;
                    }
                    if (line.StartsWith(":MEMOQLABEL_FLAGS_")) {
                        if (configuration.MapRentaZoStatusesOnExport) {
                            // What is left after the prefix has the form number, underscore,
                            // flags. Example: "7_fuzzy,c-format" gives label 7 and the flags fuzzy
                            // and c-format.
                            line = line.Substring(":MEMOQLABEL_FLAGS_".Length);
                            string searchMatch = line;
                            int labelNo = int.Parse(Regex.Match(searchMatch, @"\d+").Value);
                            line = line.Substring(line.IndexOf("_") + 1);
                            var flags = line.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
                            partLbalNumber = getSectionIndexByPartNumber(partLbalNumber, labelNo, sections);
                            string msgMergeFlag = "";
                            // Stops at the first meta that maps to fuzzy. Otherwise the value from
                            // the last meta decides, and any value other than fuzzy removes that
                            // flag.
                            foreach (var meta in sections[partLbalNumber].MetaList) {
                                msgMergeFlag = MapExportState(meta.TranslationState, configuration);
                                if (msgMergeFlag == "fuzzy") { break; }
                            }

                            if (msgMergeFlag == "fuzzy" && !flags.Contains("fuzzy")) {
                                flags.Add("fuzzy");
                            }else if (msgMergeFlag != "fuzzy" && flags.Contains("fuzzy")) {
                                flags.Remove("fuzzy");
                            }

                            // An entry that ends with no flags loses its "#, " line; flags are
                            // joined with a comma and no space.
                            if(flags.Any()) {
                                sw.Write("#, {0}{1}", string.Join(",", flags), lineTerminator);
                            }
                        }
                        // Status loss can happen when original .po flags are lost.
                        // e.g. Status could remain anything but fuzzy when original msgstr was set as flags = fuzzy. 
                        // This is how the latest TDs work
                        continue;
                    }

                    if (line.Contains(":MEMOQLABEL_TARGET_")) {
                        // The text before the label, such as "msgstr[1] " or "#~ msgstr ", is
                        // written back in front of the quoted translation.
                        string searchMatch = line.Substring(line.IndexOf(":MEMOQLABEL_TARGET_") + ":MEMOQLABEL_TARGET_".Length);
                        int labelNo = int.Parse(Regex.Match(searchMatch, @"\d+").Value);

                        partLbalNumber = getSectionIndexByPartNumber(partLbalNumber, labelNo, sections);

                        StringBuilder eb = new StringBuilder();

                        foreach (SectionChar ch in sections[partLbalNumber].Target.Chars) {
                            if (ch.Char != null) {
                                // Quotes are escaped again, so a target of Say "hi" becomes msgstr
                                // "Say \"hi\"". Inline tags other than mq:ch and v add nothing.
                                eb.Append(addPOEscape((char) ch.Char));
                            }
                            else if(ch.ITag != null) {
                                if(ch.ITag.Name == "mq:ch") {
                                    var attribute = ch.ITag.Attributes.Find(x => x.Name == "val");
                                    if(attribute != null) {
                                        eb.Append(addPOEscape(Uri.UnescapeDataString(attribute.Value)));
                                    }
                                }
                                if (ch.ITag.Name == "v") {
                                    var attribute = ch.ITag.Attributes.Find(x => x.Name == "v");
                                    if (attribute != null) {
                                        eb.Append(addPOEscape(attribute.Value));
                                    }
                                }
                            }
                        }
                        sw.Write("{0}\"{1}\"{2}", line.Substring(0, line.IndexOf(":MEMOQLABEL_TARGET_")), eb.ToString(), lineTerminator);
                        continue;
                    }
                    // The plural warning label starts with the same prefix, so it is excluded here
                    // and handled by the next check.
                    if (line.StartsWith(":MEMOQLABEL_WARN_EMPTYMSGID_") && !line.StartsWith(":MEMOQLABEL_WARN_EMPTYMSGID_PLURAL_")) {
                        int lineNumber = int.Parse(Regex.Match(line, @"\d+").Value);
                        docExportInfo.ProgressListener.LogWarningLocalized(
                            ExceptionMessageSources.DocConversion,
                            "POFilter.Warning.ExportWithEmptyMsgid",
                            lineNumber
                        );
                        continue;
                    }
                    if (line.StartsWith(":MEMOQLABEL_WARN_EMPTYMSGID_PLURAL_")) { //Here we should be consistent with the way we handle empty msgid
                        int lineNumber = int.Parse(Regex.Match(line, @"\d+").Value);
                        docExportInfo.ProgressListener.LogWarningLocalized(
                            ExceptionMessageSources.DocConversion,
                            "POFilter.Warning.ExportWithEmptyMsgidPlural",
                            lineNumber
                        );
                        continue;
                    }
                    // Every other line, including msgid, msgctxt, references and previous-source
                    // lines, is copied unchanged.
                    sw.Write(line + lineTerminator);
                }
            }
        }

        private String MapExportState(UInt16 RentaZoState, POConfig config) {
            foreach (var f in typeof(TranslationStates).GetFields()) {
                // Finds the TranslationStates field whose value equals the state, then returns the
                // PO state mapped to that field's name; with no match it returns an empty string,
                // so "fuzzy" is never added.
                if (f.IsStatic && f.FieldType == typeof(ushort) && (ushort)f.GetValue(null) == RentaZoState) {
                    foreach (var state in config.memoQPOStateMapping) {
                        if(state.RentaZoState == f.Name) {
                            return state.POState;
                        }
                    }
                }
            }
            return "";
        }

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null) {
            // The default is a new POConfig with its own default values; the file name parameters
            // are not used.
            return new POConfig();
        }
    }
}
