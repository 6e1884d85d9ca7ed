/*
 * Reads a zipped legacy bilingual package and turns it into the current import model. ExamineFile
 * finds the first .xml descriptor entry to detect the format and the languages. ImportDocument
 * then calls ReadDocumentExtractSkeletonsNoMigration, which deserializes the descriptor and the
 * .mtd document data and extracts skeleton and preview files into the task's storage folders. It
 * then upgrades rows and tag definitions into the ImportTask and, when a version is recorded,
 * rebuilds the major/minor history from the .version entries. LegacyXMLTag and LegacyXMLAttribute
 * hold per-tag attribute lists, up to 16 line ranges per source file, and occurrence text read
 * back from those files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using Bridarix.Utils;
using LanguageData = RentaZo.Languages.LanguageData;

using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Translation;
using RentaZo.Activator.Common;

using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Common.Job;

using ICSharpCode.SharpZipLib.Zip;
using occuranceO=System.Collections.ArrayList;

using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using System.Collections.ObjectModel;

namespace RentaZo.Migration.Document
{
    //The basic stuff from a tag's occurences (attributes, count, file list)
    [Serializable]
    [System.Xml.Serialization.XmlInclude(typeof(LegacyXMLAttribute))]
    public class LegacyXMLTag
    {
            /// <summary>
            /// Tag name, returned by getName and embedded in the fallback message of
            /// createOccurences.
            /// </summary>
            public string name;
            /* inline tag ('I' default, or 'IP', only if specified) */
            public bool inline = true;
            /* non-translatable tag ('N', only if specified) */
            public bool nontrans = false;
            /* structural tag ('S', only if specified) */
            public bool structural = false;
            /* placeholder tag ('P', only if specified) */
            public bool placeholder = false;
            /// <summary>
            /// Source file paths, matched by index with sourceoccurences; createOccurences reads
            /// the ranges of sourceoccurences[i] from sourcefiles[i], so both lists must be filled
            /// in the same order.
            /// </summary>
            private ArrayList sourcefiles;
            /// <summary>
            /// LegacyXMLAttribute objects; addAttributes skips names already present, but the array
            /// constructor adds every name it receives, duplicates included.
            /// </summary>
            private ArrayList atts;
            /// <summary>
            /// Attributes chosen for handling; addHandledAtt keeps names unique, but code writing
            /// to this public list directly bypasses that check.
            /// </summary>
            public ArrayList handledatts;
            /* occurence count*/
            private int[,] occurences;
            /// <summary>
            /// One int[16,2] range table per source file, in the same layout as occurences.
            /// </summary>
            private ArrayList sourceoccurences;
            /* the list that will contain the occurence strings, will be created on wish from
             * the occurence list*/
            private occuranceO occurencelistperfile;

            //Initializations
            public LegacyXMLTag()
            {
		// Parameterless constructor leaves name null; XML serialization needs a public constructor
		// of this form.
		atts = new ArrayList();
                handledatts = new ArrayList();
		sourcefiles = new ArrayList();
                sourceoccurences = new ArrayList();
		occurencelistperfile = new ArrayList();
		// Sixteen rows of {begin line, end line}; a begin line of 0 marks a free slot, so a fresh
		// array means no occurrences.
		occurences = new int[16,2];
            }

            public LegacyXMLTag(string name)
            {
		this.name = name;
		atts = new ArrayList();
                handledatts = new ArrayList();
                sourcefiles = new ArrayList();
                sourceoccurences = new ArrayList();
                occurencelistperfile = new ArrayList();
		occurences = new int[16,2];
            }

            /// <summary>
            /// Records the first occurrence directly in slot 0; an endline of -1 marks it as open
            /// so addEndOccurence can close it later.
            /// </summary>
            public LegacyXMLTag(string name, string[] attributes, int begline, int endline)
            {
                atts = new ArrayList();
                handledatts = new ArrayList();
                sourcefiles = new ArrayList();
                sourceoccurences = new ArrayList();
                occurencelistperfile = new ArrayList();
                this.name = name;
                occurences = new int[16, 2];
                occurences[0, 0] = begline;
                occurences[0, 1] = endline;
                // Attribute names are added as given, without the duplicate check used by
                // addAttributes.
                for (int i = 0; i < attributes.Length; i++)
                {
                    this.atts.Add(new LegacyXMLAttribute(attributes[i]));
                }
            }

            public void addAttributes(string[] attributes)
            {

                // Adds only names not yet in atts; the flag is set when a matching name already
                // exists. Example: atts {href}, input {href, alt} adds only alt. Names are
                // compared with ordinal, case-sensitive ==.
                for (int i = 0; i < attributes.Length; i++)
                {
                    bool isNew = false;
                    for (int j = 0; j < atts.Count; j++)
                    {
                        if (((LegacyXMLAttribute)atts[j]).getName() == attributes[i])
                        {
                            isNew = true;
                            break;
                        }
                    }
                    if (!isNew)
                        this.atts.Add(new LegacyXMLAttribute(attributes[i]));
                }
            }

            /// <summary>
            /// Fills the first slot whose begin line is 0. Once all 16 slots are taken, further
            /// occurrences are dropped without notice; a beginline of 0 would leave the slot
            /// looking free.
            /// </summary>
            public void addOccurence(int beginline, int endline)
            {
                  for(int i = 0; i < 16; i++)
                        if (occurences[i, 0] == 0)
                        {
                            occurences[i, 0] = beginline;
                            occurences[i, 1] = endline;
                            break;
                        }
            }

            public void addEndOccurence(int line)
            {
                // Length of a 16x2 array is 32, so the scan starts at row 15 and moves backwards,
                // closing the most recent occurrence whose end is still -1; when none is open,
                // nothing changes.
                for (int i = (occurences.Length / 2) - 1; i >= 0; i--)
                {
                    if (occurences[i, 0] != 0 && occurences[i, 1] == -1)
                    {
                        occurences[i, 1] = line;
                        break;
                    }
                }
            }

            public string getName() { return name; }

            public string[] getAtributes()
            {
                // Returns the attribute names in insertion order as a new array.
                string[] tmpAtt = new string[atts.Count];
                for (int i = 0; i < atts.Count; i++)
                    tmpAtt[i] = ((LegacyXMLAttribute)atts[i]).getName();

                return tmpAtt;
            }

            public void addSourceFile(string name)
            {
                this.sourcefiles.Add(name);
            }

            public void addSourceOccurences(int[,] occ)
            {
                // Stores the array object itself, so later changes to it by the caller show up
                // here.
                this.sourceoccurences.Add(occ);
            }

            /* after finding the right occourance, we can retrieve it*/
            public int[,] getOccurences() { return occurences; }

            /* returns the source file's occurence with the specified index.
             * If out of bounds, returns null.
             */
            public int[,] getSourceOccurence(int idx)
            {
                // Out-of-range indices give null instead of throwing.
                if (idx < 0 || idx >= sourceoccurences.Count)
                    return null;

                return (int[,])sourceoccurences[idx];
            }

            /* Retrieves the occurences for each sourcefile */
            public void createOccurences(System.Text.Encoding ocEnc)
            {
                //For each source file
                for (int i = 0; i < sourcefiles.Count; i++)
                {
                    // Reads with the given encoding and with byte-order-mark detection turned off,
                    // so a file's BOM does not override ocEnc.
                    StreamReader sourcereader = new StreamReader((string)sourcefiles[i], ocEnc, false);
                    ArrayList ra = new ArrayList();
                    //Handle the 16 occurences
                    int j = 0;
                    while (((int[,])sourceoccurences[i])[j, 0] != 0)
                    {
                        // Each range is read from the start of the file. Clearing StreamReader's
                        // internal buffer is required after moving the position; otherwise
                        // ReadLine would return text left over from the previous read.
                        sourcereader.BaseStream.Position = 0;
                        sourcereader.DiscardBufferedData();
                        int begline = ((int[,])sourceoccurences[i])[j, 0];
                        int endline = ((int[,])sourceoccurences[i])[j, 1];
                        for (int k = 1; k < begline; k++)
                            sourcereader.ReadLine();
                        StringBuilder tmpStr = new StringBuilder();
                        for (int k = 1; k <= endline - begline + 1; k++)
                        {
                            tmpStr.Append(sourcereader.ReadLine());
                            if (k != (endline - begline + 1))
                                tmpStr.Append("\n\r");
                        }
                        // An empty result, from blank lines or from reading past the end of the
                        // file (ReadLine then returns null, which appends nothing), is replaced by
                        // a message naming the tag.
                        if (tmpStr.Length == 0)
                        {
                            tmpStr.Length = 0;
                            tmpStr.Append("The file containing tag: " + name + " can not be parsed entirely!");
                        }
                        ra.Add(tmpStr.ToString());
                        j++;
                        if (j == 16)
                            break;
                    }
                    sourcereader.Close();
                    // One list of strings per source file, at the same index as sourcefiles.
                    occurencelistperfile.Add(ra);
                }
            }


            /* This will return the type of the tag (inline, structural, nontrans, (placeholder)*/
            public string getTypeCode()
            {
                // Flags are checked in priority order. Example: nontrans and structural both true
                // gives "N", and placeholder matters only when inline is the deciding flag.
                if (nontrans)
                    return "N";
                if (structural)
                    return "S";
                if (inline)
                    if (placeholder)
                        return "IP";
                    else
                        return "I";
                // Reached only when nontrans, structural and inline are all false.
                return "";
            }

            //index-th attribute object.
            public LegacyXMLAttribute getAttribute(int i)
            {
                // A negative index gives null, while an index at or past Count throws from the
                // ArrayList indexer.
                if (i < 0) return null;
                return (LegacyXMLAttribute)atts[i];
            }

            //is this attribute handled (isnew) by the user.
            public bool containsHandledAttribute(string name)
            {
                // Ordinal, case-sensitive name match against the handled list only, not against
                // atts.
                for (int i = 0; i < handledatts.Count; i++)
                    if (((LegacyXMLAttribute)handledatts[i]).getName() == name)
                        return true;

                return false;
            }

            public void addHandledAtt(LegacyXMLAttribute att)
            {
                // The flag is set when an attribute with the same name is already handled, so the
                // first object added for a name is kept and later ones are ignored.
                bool isNew = false;
                //don't want to get the double pass throught.
                for (int j = 0; j < handledatts.Count; j++)
                    if (((LegacyXMLAttribute)handledatts[j]).getName() == att.getName())
                    {
                        isNew = true;
                        break;
                    }
                if (isNew == false)
                    this.handledatts.Add(att);
                else
                    return;
            }

            //The number of attributes
            public int getHandledAttributeCount() { return handledatts.Count; }

            //Delete
            public void removeHandledAttribute(int i)
            {
                // Later entries shift down by one, so indices taken before the call are no longer
                // valid.
                handledatts.RemoveAt(i);
            }

            //index-th attribute object.
            public LegacyXMLAttribute getHandledAttribute(int i)
            {
                // Same bounds behavior as getAttribute: a negative index gives null, and an index
                // that is too large throws.
                if (i < 0) return null;
                return (LegacyXMLAttribute)handledatts[i];
            }

            public LegacyXMLAttribute getHandledAttribute(string name)
            {
                // Returns the first handled attribute with this exact name, or null.
                for (int i = 0; i < handledatts.Count; i++)
                    if (((LegacyXMLAttribute)handledatts[i]).getName() == name)
                        return (LegacyXMLAttribute)handledatts[i];
                return null;
            }

            public void resetHandledAttributes()
            {
                // Replaces the list rather than clearing it, so a list obtained earlier through
                // the public field keeps its old contents.
                this.handledatts = new ArrayList();
            }

            //Collection of Strings representing the occurences.
            public ArrayList getOccurenceStrings() { return occurencelistperfile; }

            public ArrayList getOccurenceFiles() { return sourcefiles; }

            public void populateAttributes()
            {
                // Resets translatable on each object in atts and then adds it to the handled list.
                // The same objects are shared, so the reset is visible through atts as well. Names
                // already handled keep their existing object.
                for (int i = 0; i < atts.Count; i++)
                {
                    LegacyXMLAttribute lbtAtt = ((LegacyXMLAttribute)atts[i]);
                    lbtAtt.setTranslated(false);
                    addHandledAtt(lbtAtt);
                }
            }


            public void clearHandledAttributes()
            {
                handledatts = new ArrayList();
            }
            public bool getNontrans() { return this.nontrans; }
            public void setNontrans(bool nontrans) { this.nontrans = nontrans; }
            public bool getStructural() { return this.structural; }
            public void setStructural(bool structural) { this.structural = structural; }
            public bool getInline() { return this.inline; }
            public void setInline(bool inline) { this.inline = inline; }
            public bool getPlaceholder() { return this.placeholder; }
            public void setPlaceholder(bool placeholder) { this.placeholder = placeholder; }

    }      

    //Each attribute has a name, and some boolean fields
    //istranslated - obvious, the attribute is translated.
    //isrequired - the attribute's value is required to localize in another filter manager run
    //isfiltered - the attribute is filtered in another filter manager run
    [Serializable]
    public class LegacyXMLAttribute
    {
            public string name;
            public bool translatable = false;
            public bool required = false;
            public bool filtered = false;

            //Initializations
            public LegacyXMLAttribute()
            {
            }

            public LegacyXMLAttribute(string name)
            {
                this.name = name;
                translatable = false;
                required = false;
                filtered = false;
            }

            public string getName() { return this.name; }

            // Returns "" if the field is not translatable or required, and returns the first character's 
            // uppercases for translatable and/or required (both are indicated with "TR" (without space)
            // instances
            public string getTypeCode()
            {
                // Builds the code from translatable then required. Example: both set gives "TR",
                // only required gives "R", and filtered never contributes.
                String typeCode = "";
                if (this.translatable) typeCode += "T";
                if (this.required) typeCode += "R";
                return typeCode;
            }
            public bool getTranslatable() { return this.translatable; }
            /// <summary>
            /// Sets the translatable field.
            /// </summary>
            public void setTranslated(bool translated) { translatable = translated; }
            public bool getRequired() { return this.required; }
            public void setRequired(bool required) { this.required = required; }
            public bool getFiltered() { return this.filtered; }
            /// <summary>
            /// Sets the filtered field.
            /// </summary>
            public void setFilterd(bool filtered) { this.filtered = filtered; }
    }

	/// <summary>
	/// ExamineFile detects a package and reports its name and languages. ImportDocument uses the
	/// task given to the constructor to fill content, tag definitions, aspects and status.
	/// </summary>
	public class MbdImporter :IDocumentExaminer, IBilingualImporter
	{
        /*! DocumentInfo object de-serialized from the .mbd file. */
        private LegacyTranslationDocInfo docInfo;

        /// <summary>
        /// Supplies the paths and options for the import and receives its results; set once in the
        /// constructor.
        /// </summary>
        private ImportTask importTask;

        /// <summary>
        /// Encodes with the system default code page and decodes those bytes as UTF-8, which
        /// recovers text whose UTF-8 bytes were read as default code-page characters. Where the
        /// default code page is UTF-8, the result is the same as the input.
        /// </summary>
        public static string ConvertToUTF8String(string ANSIString)
        {
            return Encoding.UTF8.GetString(Encoding.Default.GetBytes(ANSIString));
        }

        public MbdImporter(ImportTask importTask)
        {
            this.importTask = importTask;
        }
        
        /*!
         * \brief Does the actual import of the original file.
         */
        public void ImportDocument()
        {
            // Must run first: every later step reads docInfo, and the storage folders are filled
            // with the extracted files here.
            docInfo = ReadDocumentExtractSkeletonsNoMigration(importTask.ImportOptions.OriginalPath,
                importTask.StorageFolder, importTask.PreviewStorageFolder);

            importTask.ImportOptions.ParsedDocumentBirthId = docInfo.DocumentGuid;
            importTask.ImportOptions.SetAspect(new XliffImportAspect()
            {
                ExportPath = this.docInfo.ExportPath,
                FilterName = this.docInfo.FilterName,
                SourceFilePath = this.docInfo.SourceFilePath
            });

            // Only the first target language is used, so TargetLangCodes must hold at least one
            // entry.
            bool sourceRtl =
                 LanguageData.IsRTL(importTask.SourceLangCode);
            bool targetRtl =
                 LanguageData.IsRTL(importTask.ImportOptions.TargetLangCodes[0]);

            // Receives the label transformation table from the row upgrade; the version loop below
            // overwrites it, but it is saved before that loop runs.
            LabelTransformationDictionary topLtdict;
            importTask.Content.Add(LegacyMigrater.UpgradeTranslationRowCollection(docInfo.Document.Data,
                out topLtdict, sourceRtl, targetRtl, /*isExsisting:*/ true, /*isImport:*/ true));
            importTask.TagDefinition = LegacyMigrater.UpgradeTagDefinitions(docInfo.Document.Data.commonConfiguration,
                docInfo.FilterName);

            // Marks some converter types as abstract even when the descriptor does not. The null
            // test on commonConfiguration comes before its ConverterName is read, so the ||
            // short-circuit avoids dereferencing null.
            if (!docInfo.IsAbstractDocument)
            {
                //HACK abstract documents are:
                //.docx/.DITA (DocConverter.FilterConfigurations.OpenXmlCommon.OpenXmlConfiguration)
                //chained documents (DocConverter.FilterConfigurations.ChainedConfig.ChainedConfiguration)
                //StarTransit (DocConverter.FilterConfigurations.STARTransit.StarTransitConfiguration)
                //TTX (DocConverter.FilterConfigurations.TTX.TTXConfiguration)
                //Note: StarTransit generates wrong optional doc config in v4.0.0
                //.docx also doesn't work correctly though not relevant anymore since it's abstract.

                if (docInfo.FilterName == "RentaZo.DocConverters.TTX.TTXConverter" ||
                    docInfo.FilterName == "RentaZo.DocConverters.StarTransit.TransitConverter" ||
                    docInfo.Document.Data.commonConfiguration == null ||  //mediawiki and subtitles (converted to normal RTF format finally)
                    docInfo.Document.Data.commonConfiguration.ConverterName ==
                    "RentaZo.DocConverters.ChainedConverter.ChainedConverter")//in mediawiki case reversed, but actually there is only the last converter.
                {
                    docInfo.IsAbstractDocument = true;
                }
            }
            // Abstract documents skip the label table, preview conversion, document configuration
            // and renaming of extracted files.
            if (!this.docInfo.IsAbstractDocument)
            {
                topLtdict.Save(importTask.StorageFolder, "LabConversionTable.dat");
                PreviewConverter.ConvertPreviewFiles(
                    this.importTask.PreviewStorageFolder, topLtdict,
                    0);
                //save Optional Doc Config. A standard rentaZo .docconfig file
                using (FileStream fsw = File.Create(Path.Combine(importTask.StorageFolder, "doc.config")))
                {
                    // commonConfiguration cannot be null here, because a null configuration set
                    // IsAbstractDocument above.
                    docInfo.Document.Data.commonConfiguration.SaveDataContent(fsw);
                }
                //moving MRD converted document. The .mrd extension is used for any converted and read-only original documents
                string mrdPathOriginal = Directory.GetFiles(importTask.StorageFolder, "*.mrd").FirstOrDefault();
                if (mrdPathOriginal != null)
                {
                    IOHelper.MoveFileRetry(mrdPathOriginal, Path.Combine(Path.GetDirectoryName(mrdPathOriginal), "doc.mrd"));
                }
                //moving MED converted document.
                string medPathOriginal = Directory.GetFiles(importTask.StorageFolder, "*.med").FirstOrDefault();
                if (medPathOriginal != null)
                {
                    IOHelper.MoveFileRetry(medPathOriginal, Path.Combine(Path.GetDirectoryName(medPathOriginal), "doc.med"));
                }
                //moving IED converted document.
                string iedPathOriginal = Directory.GetFiles(importTask.StorageFolder, "*.ied").FirstOrDefault();
                if (iedPathOriginal != null)
                {
                    IOHelper.MoveFileRetry(iedPathOriginal, Path.Combine(Path.GetDirectoryName(iedPathOriginal), "doc.ied"));
                }
            }

            // Version history is rebuilt only when the package recorded a document version; the
            // original zip is opened again for its .version entries.
            if (docInfo.Document.Data.DocVersion != null)
            {
                using (FileStream fsIn = File.OpenRead(importTask.ImportOptions.OriginalPath))
                using (ZipFile zipFile = new ICSharpCode.SharpZipLib.Zip.ZipFile(fsIn))
                {
                    //the major and minor versions are in the zipped mdd folder, so we need to unpack it.
                    string targetFolder;
                    // The temporary folder lives only for this scope, so every version file must
                    // be read inside it.
                    using (TempPathHelper.GetTempFolderForScope(out targetFolder))
                    {
                        expandDirectory(".version",
                            Path.Combine(targetFolder, "Translation Documents"), zipFile);

                        // Each minor-version directory name encodes the target language; only the
                        // first directory returned is examined.
                        string[] minorVersionDirs =
                            Directory.GetDirectories(LegacyTranslationDocData.GetVersionStoreDir(targetFolder, docInfo.DocumentGuid));
                        if (minorVersionDirs.Length > 0)
                        {
                            // Strips the trailing digits and then two more characters. Example:
                            // "frM_2" becomes "frM_" and then "fr", which becomes the target
                            // language code.
                            string mmv = Path.GetFileName(minorVersionDirs.First());
                            while (char.IsDigit(mmv[mmv.Length - 1]))
                                mmv = mmv.Substring(0, mmv.Length - 1);
                            //remove the "M_" part
                            mmv = mmv.Substring(0, mmv.Length - 2);
                            docInfo.Document.Data.TargetLangCode = mmv;

                            VersioningAspect allVersions = new VersioningAspect();
                            // Keeps the current version as the fallback before the per-version
                            // data is loaded.
                            docInfo.Document.Data.fallBackDocVersion = docInfo.Document.Data.DocVersion;

                            //for each major version
                            for (int majorVersion = 1; majorVersion <= docInfo.Document.Data.DocVersion.MajorVersion; majorVersion++)
                            {
                                List<RentaZo.CoreStructures.VersioningAspect.RowHistoryData> itemHists =
                                    new List<RentaZo.CoreStructures.VersioningAspect.RowHistoryData>();
                                LegacyTranslationDocData majorMinorZeroVersion = docInfo.Document.Data.LoadMinorVersion(targetFolder, majorVersion, 0);
                                if (majorMinorZeroVersion == null)
                                    break;

                                // Minor version 0 seeds one RowHistoryData per row, each starting
                                // with minor number 0 and that row.
                                List<TranslationRowImpl> majorRows =
                                    LegacyMigrater.UpgradeTranslationRowCollection(majorMinorZeroVersion,
                                        out topLtdict, sourceRtl, targetRtl, /*isExsisting:*/ true, /*isImport:*/ true);
                                List<TranslationRow> majorServerRows = majorRows.Cast<TranslationRow>().ToList();
                                foreach (var serverRow in majorServerRows)
                                {
                                    var rh = new RentaZo.CoreStructures.VersioningAspect.RowHistoryData();
                                    rh.LastSavedMinorVersion.Add(0);
                                    rh.RowHistory.Add(serverRow);
                                    itemHists.Add(rh);
                                }

                                // upgrade the major version
                                LegacyMinorVersionInfo majorMinorZeroVersionInfo = majorMinorZeroVersion.DocVersion.GetMinorVersionInfo(0);
                                RentaZo.CoreStructures.Versioning.MinorVersionCreateParams majorMinorZeroCreateParam =
                                    LegacyMigrater.UpgradeMinorVersionCreateParams(majorMinorZeroVersionInfo);
                                RentaZo.CoreStructures.Versioning.MajorVersionInfo newMajorVersion =
                                    new RentaZo.CoreStructures.Versioning.MajorVersionInfo();
                                newMajorVersion.RestartMinorVersionHistory(majorMinorZeroCreateParam);

                                //for each minor version
                                int currentMinor = majorMinorZeroVersion.DocVersion.CurrentMinorVersion;
                                LegacyTranslationDocData lastVersionData = majorMinorZeroVersion;
                                // The number of minor versions comes from the minor-0 data of this
                                // major version.
                                for (int minorVersion = 1; minorVersion <= currentMinor; minorVersion++)
                                {
                                    LegacyTranslationDocData minorVersionData = docInfo.Document.Data.LoadMinorVersion(targetFolder, majorVersion, minorVersion);
                                    lastVersionData = minorVersionData;

                                    List<TranslationRowImpl> minorRows =
                                        LegacyMigrater.UpgradeTranslationRowCollection(minorVersionData, out topLtdict, sourceRtl, targetRtl, /*isExsisting:*/ true, /*isImport:*/ true);
                                    majorServerRows = minorRows.Cast<TranslationRow>().ToList();

                                    // Rows are matched to histories by position. Example: row 4 of
                                    // minor 2 is appended to itemHists[4] with minor number 2. A
                                    // minor version can therefore have no more rows than minor 0
                                    // had.
                                    for (int serverRowIndex = 0; serverRowIndex < majorServerRows.Count; serverRowIndex++)
                                    {
                                        TranslationRow serverRow = majorServerRows[serverRowIndex];
                                        var rh = itemHists[serverRowIndex];
                                        rh.LastSavedMinorVersion.Add(minorVersion);
                                        rh.RowHistory.Add(serverRow);
                                    }
                                    LegacyMinorVersionInfo minorVersionInfo =
                                        minorVersionData.DocVersion.GetMinorVersionInfo(minorVersion);
                                    RentaZo.CoreStructures.Versioning.MinorVersionCreateParams newMinorVersion =
                                        LegacyMigrater.UpgradeMinorVersionCreateParams(minorVersionInfo);
                                    newMajorVersion.AddMinorVersion(newMinorVersion);
                                }

                                // The tag definition is taken from the last minor version loaded
                                // for this major version, or from minor 0 when there are no later
                                // minors.
                                var mvd = new RentaZo.CoreStructures.VersioningAspect.MajorVersionData()
                                {
                                    MajorVersionInfo = newMajorVersion,
                                    RowHistory = itemHists,
                                    TagDefinition = new TagDefinitionConverter(lastVersionData.commonConfiguration).GetTagDefinition()
                                };
                                allVersions.MajorVersions.Add(mvd);
                            }
                            // The versioning aspect is attached only when at least one
                            // minor-version directory was found.
                            importTask.ImportOptions.SetAspect(allVersions);
                        }
                    }
                }
            }

            // Reached only when every step above completed; an exception leaves Status unchanged.
            this.importTask.Status = ImportTask.ImportStatus.Successful;
        }

        /// <summary>
        /// Makes one pass over the entries: .xml entries deserialize the descriptor and the .mtd
        /// entry loads the document data. Non-abstract packages then get a second pass that
        /// extracts files. The .xml entry must come before the .mtd entry and only one .mtd is
        /// accepted, otherwise ApplicationException is thrown.
        /// </summary>
        public static LegacyTranslationDocInfo ReadDocumentExtractSkeletonsNoMigration(string originalPath, string storageFolder, string previewStorageFolder)
        {
            LegacyTranslationDocInfo sDocInfo = null;
            // One 64 KiB copy buffer is shared by every copy loop in this method.
            byte[] buffer = new byte[65536];
            // Sets the code page SharpZipLib uses for entry names; the setting is static and
            // affects every later zip operation in the process.
            ZipStrings.CodePage = Encoding.Default.CodePage;
            using (FileStream fsIn = File.OpenRead(originalPath))
            using (ZipFile zipFile = new ZipFile(fsIn))
            {
                foreach (ZipEntry entry in zipFile)
                {
                    // Lower-casing makes the extension test case-insensitive; a later .xml entry
                    // replaces the descriptor read earlier.
                    if (entry.Name.ToLower().EndsWith(".xml")) //needs to work on case insensitive OS
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            using (Stream inputStream = zipFile.GetInputStream(entry))
                            {
                                while (true)
                                {
                                    int numRead = inputStream.Read(buffer, 0, buffer.Length);
                                    if (numRead <= 0)
                                    {
                                        break;
                                    }

                                    ms.Write(buffer, 0, numRead);
                                }
                            }

                            // The stream must be rewound after copying, or deserialization would
                            // start at its end.
                            ms.Seek(0, SeekOrigin.Begin);
                            sDocInfo = (LegacyTranslationDocInfo)Bridarix.Utils.SerializationHelper.DeserializeXMLFromMemory(typeof(LegacyTranslationDocInfo), ms);
                        }
                    }

                    if (entry.Name.ToLower().EndsWith(".mtd"))
                    {
                        if (sDocInfo == null)
                        {
                            throw new ApplicationException();
                        }

                        if (sDocInfo.Document != null)
                        {
                            throw new ApplicationException();
                        }

                        using (Stream inputStream = zipFile.GetInputStream(entry))
                        {
                            sDocInfo.Document = new LegacyTranslationDocument();
                            sDocInfo.Document.DeserializeDataFromStream(inputStream);
                            // Sets the document data's GUID from the descriptor, then switches
                            // text holder addressing to relative.
                            sDocInfo.Document.Data.SetGuidOnFromPre40MigrationAndValidate(sDocInfo.DocumentGuid);
                            sDocInfo.Document.Data.ConvertTextHolderAddressing(LegacySegmentCollection.TextHolderAddressingType.Relative);
                        }
                    }
                }

                // With no .xml entry sDocInfo is still null, and this line throws.
                String docFileName = sDocInfo.Name;
                string extractedEntryFullPath = null;

                // Abstract documents and chained, Star Transit and TTX configurations are
                // candidates for abstract handling.
                if (sDocInfo.IsAbstractDocument ||  //abstract doc
                    (sDocInfo.Document.CommonConfiguration != null && (
                        sDocInfo.Document.CommonConfiguration.ConverterName ==
                            "RentaZo.DocConverters.ChainedConverter.ChainedConverter" || //chained doc - can't handle anymore
                        sDocInfo.FilterName == "RentaZo.DocConverters.StarTransit.TransitConverter" || //star transit doc with wrong optional doc file - ditto
                        sDocInfo.FilterName == "RentaZo.DocConverters.TTX.TTXConverter" //TTX with wrong optional doc file - ditto
                        ))
                    )
                {
                    bool isAbstract = true;

                    //38044: Honour pre-processing in packages converted with the old Star Transit converter.
                    if (!sDocInfo.IsAbstractDocument)
                    {
                        // A chained configuration with exactly two filters, where the second one
                        // is tagging, is kept: its first filter configuration replaces the common
                        // configuration and the document stays non-abstract. Every other candidate
                        // becomes abstract.
                        if (sDocInfo.Document.CommonConfiguration != null && sDocInfo.Document.CommonConfiguration.ConverterName == "RentaZo.DocConverters.ChainedConverter.ChainedConverter")
                        {
                            IChainedConfig chainedConfig = (IChainedConfig)sDocInfo.Document.CommonConfiguration;
                            if (chainedConfig.ChaninedConfigCount == 2 && chainedConfig.GetFilterConfiguration(1).ChainingInformation.IsTagging)
                            {
                                isAbstract = false;
                                sDocInfo.Document.CommonConfiguration = chainedConfig.GetFirstFilterConfiguration();
                            }
                        }

                        sDocInfo.IsAbstractDocument = isAbstract;
                    }
                }

                // Extract files.
                if (!sDocInfo.IsAbstractDocument)
                {
                    foreach (ZipEntry entry in zipFile)
                    {

                        // This is a Hack to find out what the file name has been set for xliff export...
                        // We should find another way to save the name, when the file is exported - see the related comment in the TagPainter
                        // PluginPosteditor.
                        //HACK original project only (StartImportingOriginalProject)
                        if (entry.Name.ToLower().EndsWith(".mrd")) // needs to work on case insensitive OS
                        {
                            extractedEntryFullPath = Path.Combine(storageFolder, docFileName) + ".mrd";
                            if (!IsInsideFolder(storageFolder, extractedEntryFullPath))
                            {
                                throw new ApplicationException();
                            }
                            using (FileStream fsOut = File.Open(extractedEntryFullPath, FileMode.Create, FileAccess.Write))
                            using (Stream inputStream = zipFile.GetInputStream(entry))
                            {
                                while (true)
                                {
                                    int numRead = inputStream.Read(buffer, 0, buffer.Length);
                                    if (numRead <= 0)
                                    {
                                        break;
                                    }

                                    fsOut.Write(buffer, 0, numRead);
                                }
                            }
                        }

                        // Extract not .preview, .version, .xml, .mrd
                        // Common format: /<FILTER_NAME>.<DOC_INDEX>
                        // don't want to extract renamed .xml files, .mrd files... too
                        //HACK original project only (StartImportingOriginalProject)
                        //HACK filter dll
                        if (!entry.Name.EndsWith(".preview") && !entry.Name.EndsWith(".version")
                            && !entry.Name.EndsWith(".xml") && !entry.Name.EndsWith(".mtd") && !entry.Name.EndsWith(".mrd"))
                            if (!entry.Name.StartsWith("RentaZo.") || !Path.HasExtension(entry.Name)
                                || !int.TryParse(Path.GetExtension(entry.Name).Substring(1), out _))
                            {
                                // Only the extension of the entry name is kept, so two entries
                                // with the same extension write to the same file and the later one
                                // wins.
                                string filename = Path.Combine(storageFolder, docFileName + Path.GetExtension(entry.Name));
                                if (!IsInsideFolder(storageFolder, filename))
                                {
                                    throw new ApplicationException();
                                }
                                using (FileStream fsOut = File.Open(filename, FileMode.Create, FileAccess.Write))
                                using (Stream inputStream = zipFile.GetInputStream(entry))
                                {
                                    while (true)
                                    {
                                        int numRead = inputStream.Read(buffer, 0, buffer.Length);
                                        if (numRead <= 0)
                                        {
                                            break;
                                        }

                                        fsOut.Write(buffer, 0, numRead);
                                    }
                                    fsOut.Close();
                                }
                            }
                    }
                    if (sDocInfo != null)
                    {
                        // A package without an .mrd entry is treated as abstract, and so is a
                        // missing or empty .mrd unless the filter is the RESX converter.
                        if (extractedEntryFullPath == null)
                        {
                            sDocInfo.IsAbstractDocument = true;
                        }
                        else if (new FileInfo(extractedEntryFullPath) is var fileInfo && //mrd
                            (!fileInfo.Exists || (fileInfo.Length == 0 && sDocInfo.FilterName != "RentaZo.DocConverters.RESX.ResXConverter")))
                        {
                            //CLIENT-RESX temporary client fix: RESX contains an empty .mrd but everything else is OK
                            sDocInfo.IsAbstractDocument = true;
                        }
                    }
                    // Preview entries are unpacked into the preview folder only for non-abstract
                    // documents.
                    expandDirectory(".preview", previewStorageFolder, zipFile);
                }
                return sDocInfo;
            }
        }
        internal static bool IsInsideFolder(string baseFolder, string path)
        {
            // The base path gets exactly one trailing separator so that "C:\store" does not match
            // "C:\storeX\a.txt". An empty or null base means the current directory.
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            // Case-insensitive prefix test. The base folder itself, without a trailing separator,
            // does not count as inside.
            return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        private static void expandDirectory(string dirSuffix, string targetDir, ZipFile zipFile)
        {
            // Each entry whose name ends with dirSuffix (case-sensitive) is written under
            // targetDir, with the suffix removed from its name.
            foreach (ZipEntry entry in zipFile)
            {
                // HACK, to restore the double background content-set: Backup has no specific differentation for this,
                // we check, if the folder ends to the prefix
                if (entry.Name.EndsWith(dirSuffix))
                {
                    int directoryNameLength = dirSuffix.Length;
                    string folder = targetDir;

                    if (entry.Name.EndsWith("@" + dirSuffix))
                    {
                        int prefixPartLength = entry.Name.Length - dirSuffix.Length;
                        int folderStart = entry.Name.IndexOf('@');
                        string folderExtension = entry.Name.Substring(folderStart, prefixPartLength - folderStart);
                        directoryNameLength = entry.Name.Length - folderStart;
                        folderExtension = ConvertToUTF8String(folderExtension.Replace('@', '\\'));
                        // Appended by string concatenation rather than Path.Combine, so the
                        // leading backslash from the '@' supplies the separator.
                        folder += folderExtension;
                    }

                    // directoryNameLength covers either the suffix alone or everything from the
                    // '@' onward, so the remaining name is the file name itself.
                    string fileName = Path.Combine(folder, ConvertToUTF8String(entry.Name.Remove(entry.Name.Length - directoryNameLength)));

                    // Unlike the extraction in ReadDocumentExtractSkeletonsNoMigration, a path
                    // outside targetDir is skipped rather than throwing.
                    if (!IsInsideFolder(targetDir, fileName))
                    {
                        continue;
                    }

                    if (!Directory.Exists(folder))
                    {
                        Directory.CreateDirectory(folder);
                    }

                    if (!Directory.Exists(Path.GetDirectoryName(fileName)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                    }

                    using (FileStream fsOut = File.Open(fileName, FileMode.Create, FileAccess.Write))
                    using (Stream inputStream = zipFile.GetInputStream(entry))
                    {
                        // Allocates a new 64 KiB buffer for each matching entry.
                        byte[] buffer = new byte[65536];
                        while (true)
                        {
                            int numRead = inputStream.Read(buffer, 0, buffer.Length);
                            if (numRead <= 0)
                            {
                                break;
                            }

                            fsOut.Write(buffer, 0, numRead);
                        }
                    }
                }
            }
        }

        public List<ImportTask> ExamineFile(ImportTask importTask, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
        {
            // The first .xml entry decides the format; its descriptor supplies the document name
            // and any source and target languages present.
            using (ZipFile zipFile = new ZipFile(importTask.ImportOptions.OriginalPath))
                foreach (ZipEntry entry in zipFile)
                {
                    if (entry.Name.ToLower().EndsWith(".xml")) //needs to work on case insensitive OS
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            using (Stream inputStream = zipFile.GetInputStream(entry))
                            {
                                byte[] buffer = new byte[65536];
                                int numRead;
                                while (true)
                                {
                                    numRead = inputStream.Read(buffer, 0, buffer.Length);
                                    if (numRead <= 0)
                                    {
                                        break;
                                    }

                                    ms.Write(buffer, 0, numRead);
                                }
                            }

                            ms.Seek(0, SeekOrigin.Begin);
                            LegacyTranslationDocInfo sDocInfo =
                                (LegacyTranslationDocInfo)Bridarix.Utils.
                                SerializationHelper.DeserializeXMLFromMemory(typeof(LegacyTranslationDocInfo), ms);
                            importTask.ImportOptions.BilingualFormat = ImportOptions.BilingualFormats.LegacyMbd;
                            importTask.ImportOptions.DocumentName = sDocInfo.Name;
                            // The creator version is fixed at 5.0.0 for every package detected
                            // here.
                            importTask.ImportOptions.CreatorRentaZoVersion = new RentaZoVersion(5, 0, 0);
                            if (sDocInfo.documentLanguagePair != null && sDocInfo.documentLanguagePair.Source != null)
                            {
                                importTask.DetectedSourceLanguage = sDocInfo.documentLanguagePair.Source.ShortName;
                            }
                            if (sDocInfo.documentLanguagePair != null && sDocInfo.documentLanguagePair.Target != null)
                            {
                                importTask.DetectedTargetLanguages = new string[] { sDocInfo.documentLanguagePair.Target.ShortName };
                            }

                            return new List<ImportTask>() { importTask };
                        }
                    }
                }

            // A package without an .xml entry is reported as BilingualFormats.No; either way a
            // list holding only the given task is returned.
            importTask.ImportOptions.BilingualFormat = ImportOptions.BilingualFormats.No;
            return new List<ImportTask>() { importTask };
        }

        public List<ImportTask> ExamineAfterUserConfigurations(ImportTask input, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
        {
            // No further examination is done after user configuration; the input task is passed
            // through unchanged.
            return new List<ImportTask>() { input };
        }

        /// <summary>
        /// An empty list is always returned for any path.
        /// </summary>
        public List<string> GetEmbeddedFilesRelativePathList(string originalPath) => new List<string>();
        /// <summary>
        /// Always throws NotSupportedException.
        /// </summary>
        public bool ExamineOneEmptyIntersectOfCommonLangCodesBetweenImportTasksVsIncomingLanguages(ImportTask input) => throw new NotSupportedException();
        public string LogicalFilterName => "MbdImporter";
    }
}
