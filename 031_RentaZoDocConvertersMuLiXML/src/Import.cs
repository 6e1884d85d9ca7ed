/*
 * Imports one target language of a multilingual XML document into paragraph-based sections. The
 * first import that finds no transunits files in the shared common storage folder reads the
 * document, checks that all languages share the same context codes, and saves one binary unit list
 * per language plus a file-info record. Later imports load those binary files instead, with the
 * source-language file first. Each import then moves its target-language skeleton into its own
 * skeleton folder and copies the file-info, CData and DTD files there. Finally it builds sections
 * from source/target unit pairs while progress goes 0, 50, then up to 100.
 */
using RentaZo.Common;
using RentaZo.Common.Resources;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Bridarix.Utils;

namespace RentaZo.DocConverters.MuLiXML
{
    class Import
    {
        /// <summary>
        /// Limit on collected structural mismatch messages; counting stops once it is passed, so
        /// the second comparison of a pair may still add one more, giving up to seven messages.
        /// </summary>
        private const int MaxLoggedStructureErrors = 5;

        /// <summary>
        /// The steps run in a fixed order: storage is filled or loaded, structure is checked, the
        /// skeleton and side files are placed, then the result is built from the units.
        /// </summary>
        internal static ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions pbio, MuLiXMLConfig config)
        {
            IFileSystem fs = DocConverterFileSystem.Default;

            // Progress runs 0 to 50 for the storage and skeleton work;
            // createImportResultFromTranslationUnits covers 50 to 100.
            pbio.ProgressListener.CurrentProgress = 0;

            IDirectoryInfo commonStorageInfo = fs.DirectoryInfo.New(pbio.CommonStorageDir.Folder);

            // Sanity check: common storage should already exist.
            if (!commonStorageInfo.Exists)
            {
                // The folder is expected to exist already; it is never created here.
                throw new Exception("Problem with commonstorage");
            }

            TranslationUnitsResult transUnitsResult = fillCommonStorage(pbio, config, commonStorageInfo, fs);
            // fillCommonStorage checks only units it reads fresh from the document, so this call
            // is what checks units loaded from binary files; on the fresh path the check runs
            // twice.
            checkStructuralCoherence(transUnitsResult.Units, pbio.ProgressListener);

            //There are (in general) many import configurations depending on the source and target languages.
            //Each one of them has its own SkeletonDir. So in order to complete the import, we have to create
            //in each the right skeleton file, which is always named "doc.[currentTargetLanguage]".

            commonStorageInfo.Refresh();

            // Takes the first doc.* file, in name order, whose name contains the target code;
            // First throws if none matches. The Refresh above makes the listing include files
            // written since the directory info was created.
            IFileInfo rightSkeleton = commonStorageInfo.GetFiles("doc.*").OrderBy(f => f.Name).First(p => p.Name.Contains(config.CurrentTargetLanguage));
            string skeletonPath = Path.Combine(pbio.SkeletonStorageDir, rightSkeleton.Name);
            // Move, so this skeleton is no longer in common storage after this import.
            fs.File.Move(rightSkeleton.FullName, skeletonPath);

            //The MuLiXML fileinfo must also be copied

            string originalMuLiFile = MuLiXmlFileInfo.CreateFilePath(pbio.CommonStorageDir.Folder);
            string correspondingCommonMuLiFile = MuLiXmlFileInfo.CreateFilePath(pbio.SkeletonStorageDir);
            // Copied, not moved, because later imports read this file-info file from common
            // storage when they load saved units.
            fs.File.Copy(originalMuLiFile, correspondingCommonMuLiFile);

            //Also the CDataHandler info

            string originalCDataFile = CDataHandler.CreateFilePath(pbio.CommonStorageDir.Folder);
            string correspondingCDataFile = CDataHandler.CreateFilePath(pbio.SkeletonStorageDir);
            fs.File.Copy(originalCDataFile, correspondingCDataFile);

            //Also the DTD info

            string originalDTDFile = DTDHandler.CreateFilePath(pbio.CommonStorageDir.Folder);
            string correspondingDTDFile = DTDHandler.CreateFilePath(pbio.SkeletonStorageDir);
            fs.File.Copy(originalDTDFile, correspondingDTDFile);


            // 50 marks the end of the storage phase; the unit loop adds the remaining 50.
            pbio.ProgressListener.CurrentProgress = 50;

            return createImportResultFromTranslationUnits(transUnitsResult, pbio, config, fs);
        }

        /// <summary>
        /// Locks the CommonStorageDir object, so parallel imports that share this instance do not
        /// read the document and write unit files at the same time; only the first one finds no
        /// unit files and does the full read.
        /// </summary>
        private static TranslationUnitsResult fillCommonStorage(ParagraphBasedImportOptions pbio, MuLiXMLConfig config, IDirectoryInfo commonStorageInfo, IFileSystem fileSystem)
        {
            TranslationUnitsResult transUnitsResult;
            lock (pbio.CommonStorageDir)
            {
                //Looking for any translation unit files in the common storage folder

                IFileInfo[] transUnitFiles = commonStorageInfo.GetFiles("transunits.*").OrderBy(f => f.Name, new SourceLanguageFirstComparer("transunits." + pbio.SourceLangCode)).ToArray();

                //If we find none, we have to do the import... 

                if (transUnitFiles.Length == 0)
                {
                    transUnitsResult = BasicDotNetImport.ReadTransUnitsFromDocument(pbio, config);
                    checkStructuralCoherence(transUnitsResult.Units, pbio.ProgressListener);

                    // Saved before the file info, so unit files always exist once file info has
                    // been written by this path.
                    saveTransUnits(transUnitsResult.Units, pbio.CommonStorageDir.Folder, fileSystem);

                    //... and save some data about it too

                    saveFileInfo(pbio, transUnitsResult.CompletedXPaths, transUnitsResult.MinRequiredVersion, fileSystem);
                }
                else
                {
                    //If we find translation unit files, we load their content and check its coherence...

                    string fileInfoPath = MuLiXmlFileInfo.CreateFilePath(pbio.CommonStorageDir.Folder);
                    // Existing unit files imply that file info was saved by an earlier import; it
                    // supplies the completed XPaths and the version string.
                    MuLiXmlFileInfo fileInfo = MuLiXmlFileInfo.ReadFromFile(fileInfoPath);
                    transUnitsResult = loadTransUnits(transUnitFiles, config, fileInfo, fileSystem);
                }
            }
            return transUnitsResult;
        }

        /// <summary>
        /// Called while fillCommonStorage already holds the same lock; C# lock is reentrant for the
        /// same thread, so this does not deadlock.
        /// </summary>
        private static void saveFileInfo(ParagraphBasedImportOptions importOptions, string[] completedXPaths, MinRequiredVersion minRequiredVersion, IFileSystem fileSystem)
        {
            string infoFileDestinationPath = MuLiXmlFileInfo.CreateFilePath(importOptions.CommonStorageDir.Folder);

            // Check if the file already exists (e.g. created by an earlier, parallel import),
            // and write it only if doesn't. We can avoid writing the same content over and over.
            lock (importOptions.CommonStorageDir)
            {
                if (!fileSystem.File.Exists(infoFileDestinationPath))
                {
                    MuLiXmlFileInfo newMuLiInfo = new MuLiXmlFileInfo(importOptions.FilePath, completedXPaths, minRequiredVersion.FormatAsString());
                    newMuLiInfo.WriteToFile(infoFileDestinationPath);
                }
            }
        }

        /// <summary>
        /// Compares every language's context-code set with the first language's, both ways, and
        /// throws ApplicationException after logging if any differ. Example: first {1,2,3}, other
        /// {1,3,4} reports 2 as missing from the other language and 4 as missing from the first.
        /// Needs at least one language, or langCodes[0] throws.
        /// </summary>
        private static void checkStructuralCoherence(Dictionary<string, Dictionary<int, TranslationUnit>> units, IProgressContext progressContext)
        {
            StringBuilder errorMessage = new StringBuilder();
            int totalFoundErrorCount = 0;

            List<string> langCodes = units.Keys.ToList();
            List<int> contextCodes = units[langCodes[0]].Keys.ToList();

            for (int i = 1; i < langCodes.Count; i++)
            {
                List<int> mergedContextCodes = units[langCodes[i]].Keys.ToList();

                List<int> AnotInB = contextCodes.Except(mergedContextCodes).ToList();
                cumulateStructureLocation(errorMessage, ref totalFoundErrorCount, AnotInB, langCodes[0], langCodes[i]);

                List<int> BnotInA = mergedContextCodes.Except(contextCodes).ToList();
                cumulateStructureLocation(errorMessage, ref totalFoundErrorCount, BnotInA, langCodes[i], langCodes[0]);

                // Stops comparing further languages once enough messages have been collected.
                if (totalFoundErrorCount > MaxLoggedStructureErrors)
                {
                    break;
                }
            }

            if (totalFoundErrorCount > 0)
            {
                progressContext.LogError(errorMessage.ToString());
                // The same text is logged and thrown, so callers get the full list of mismatches.
                throw new ApplicationException(errorMessage.ToString());
            }
        }

        /// <summary>
        /// Appends one newline-separated message per context code that is in language A but not B;
        /// format arguments are the code, A's display name, then B's display name.
        /// </summary>
        private static void cumulateStructureLocation(StringBuilder message, ref int foundErrorCount, List<int> inAnotinB, string langCodeA, string langCodeB)
        {
            if (inAnotinB.Count == 0)
            {
                return;
            }

            // Display names are looked up only when there is something to report.
            string displayNameA = new RentaZo.Languages.Language(langCodeA).DisplayName;
            string displayNameB = new RentaZo.Languages.Language(langCodeB).DisplayName;

            foreach (int a in inAnotinB)
            {
                if (message.Length > 0)
                {
                    message.Append(Environment.NewLine);
                }
                message.AppendFormat(RentaZoResourceManager.Instance.GetString("MuLiXML.StrucutralIssueForContext"),
                                     a, displayNameA, displayNameB);
                foundErrorCount++;
                if (foundErrorCount > MaxLoggedStructureErrors)
                {
                    return;
                }
            }
        }

        private static ParagraphBasedImportResult createImportResultFromTranslationUnits(TranslationUnitsResult transUnitsResult, ParagraphBasedImportOptions pbio, MuLiXMLConfig config, IFileSystem fileSystem)
        {
            Dictionary<int, TranslationUnit> transUnitsInSourceLang = transUnitsResult.Units[pbio.SourceLangCode];
            // Throws KeyNotFoundException if the target language has no units.
            Dictionary<int, TranslationUnit> transUnitsInTransLang = transUnitsResult.Units[config.CurrentTargetLanguage];
            List<TranslatableSection> allSections = new List<TranslatableSection>();

            int unitCTS = transUnitsInSourceLang.Count;
            int currentCTS = 0;
            SectionCreator sc = new SectionCreator(config, 1);
            foreach (KeyValuePair<int, TranslationUnit> sourcePair in transUnitsInSourceLang)
            {
                TranslationUnit sourceUnit = sourcePair.Value;
                TranslationUnit targetUnit = null;
                // A source unit without a matching target unit is passed on with a null target.
                if (transUnitsInTransLang.ContainsKey(sourcePair.Key))
                {
                    targetUnit = transUnitsInTransLang[sourcePair.Key];
                }
                // True when the content has at least one non-whitespace character; units with only
                // whitespace produce no sections but still count for progress.
                bool hasNoSpace = sourcePair.Value.Content.Any(c => !CharType.IsWhiteSpace(c));
                if (hasNoSpace)
                {
                    List<TranslatableSection> newSections = sc.CreateSections(sourceUnit, targetUnit);
                    allSections.AddRange(newSections);
                }
                currentCTS++;
                // Example: with 200 source units, after the 100th unit progress is 50 + 0.5 × 50 =
                // 75. An empty source dictionary skips the loop, so no division by zero occurs.
                pbio.ProgressListener.CurrentProgress = (50 + (int)(((double)currentCTS / (double)unitCTS) * 50));
            }
            Exception previewCreationError;
            // A preview failure is returned through the out parameter and stored in the result
            // with the preview state.
            PreviewState previewOutcome = PreviewGenerator.CreatePreview(transUnitsResult.Units, Path.Combine(pbio.PreviewStorageDir, "doc"), pbio.SourceLangCode, config.CurrentTargetLanguage, out previewCreationError);


            ParagraphBasedImportResult pbir = new ParagraphBasedImportResult()
            {
                ConfigAfterImport = config,
                PreviewSucceeded = previewOutcome,
                PreviewCreationError = previewCreationError,
                Sections = allSections,
                TagDefinition = transUnitsResult.TagDefinitionCollector.GetTagDefinition(),
                MinRequiredVersion = transUnitsResult.MinRequiredVersion,
            };
            pbio.ProgressListener.CurrentProgress = 100;

            return pbir;
        }

        /// <summary>
        /// Writes one file per language named "transunits.&lt;lang&gt;.bin". Only the values are
        /// saved, so on reload each unit's key becomes its list position 0..n-1, not its original
        /// key.
        /// </summary>
        private static void saveTransUnits(Dictionary<string, Dictionary<int, TranslationUnit>> units, string commonStorage, IFileSystem fileSystem)
        {
            foreach (KeyValuePair<string, Dictionary<int, TranslationUnit>> unitsForALang in units)
            {
                string fileName = "transunits." + unitsForALang.Key + ".bin";
                string fullName = Path.Combine(commonStorage, fileName);
                List<TranslationUnit> unitList = unitsForALang.Value.Values.ToList();
                saveSingleUnitList(unitList, fullName, fileSystem);
            }
        }

        private static void saveSingleUnitList(List<TranslationUnit> unitList, string fileName, IFileSystem fileSystem)
        {
            // FileMode.Create overwrites an existing file of the same name.
            using (FileSystemStream stream = fileSystem.File.Open(fileName, FileMode.Create))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(stream, unitList);
                stream.Close();
            }
        }

        /// <summary>
        /// Rebuilds the per-language dictionaries from the binary files. The first file is taken as
        /// the source; its units' AllSections are stored by index and passed to the parsing of the
        /// unit with the same index in every other language. A non-source list longer than the
        /// source list makes that lookup throw KeyNotFoundException.
        /// </summary>
        private static TranslationUnitsResult loadTransUnits(IFileInfo[] files, MuLiXMLConfig config, MuLiXmlFileInfo fileInfo, IFileSystem fileSystem)
        {
            Dictionary<string, Dictionary<int, TranslationUnit>> result = new Dictionary<string, Dictionary<int, TranslationUnit>>();

            TagDefinitionConverter tdc = new TagDefinitionConverter(config);
            BinaryFormatter bf = new BinaryFormatter();
            bool fileIsSource = true;
            Dictionary<int, List<SectionText>> sourceLangSectionTextList = new Dictionary<int, List<SectionText>>();
            foreach (IFileInfo file in files)
            {
                string name = Path.GetFileNameWithoutExtension(file.FullName);
                // Example: "transunits.en-US.bin" gives "transunits.en-US" without its extension,
                // and the text after the first dot is "en-US".
                string mergedLangCode = name.Substring(name.IndexOf('.') + 1);

                List<TranslationUnit> readUnits;
                using (FileSystemStream stream = fileSystem.File.Open(file.FullName, FileMode.Open))
                {
                    readUnits = (List<TranslationUnit>)bf.Deserialize(stream);
                }

                Dictionary<int, TranslationUnit> validTransUnitList = new Dictionary<int, TranslationUnit>();
                for (int i = 0; i < readUnits.Count; i++)
                {
                    TranslationUnit transUnit = readUnits[i];
                    transUnit.CreateParsedContent(config, tdc, fileIsSource ? null : sourceLangSectionTextList[i]);
                    validTransUnitList.Add(i, transUnit);
                    if (fileIsSource)
                    {
                        sourceLangSectionTextList.Add(i, transUnit.AllSections);
                    }
                }
                result.Add(mergedLangCode, validTransUnitList);

                // Only the first file in the array is parsed as source.
                fileIsSource = false;
            }


            return new TranslationUnitsResult(result, tdc, fileInfo.CompletedXPaths, convertMinRequiredVersion(fileInfo.MinRequiredVersion));
        }

        /// <summary>
        /// Maps the stored version string back to one of two known constants by comparing formatted
        /// strings; any other string, including an empty one, gives NotSpecified.
        /// </summary>
        private static MinRequiredVersion convertMinRequiredVersion(string minRequiredVersion)
        {
            if (minRequiredVersion == ServerMinVersions.MuliXMLCompletion_MinReqVersion.FormatAsString())
            {
                return ServerMinVersions.MuliXMLCompletion_MinReqVersion;
            }
            if (minRequiredVersion == ServerMinVersions.MuliXMLInPlaceTranslation_MinReqVersion.FormatAsString())
            {
                return ServerMinVersions.MuliXMLInPlaceTranslation_MinReqVersion;
            }
            // fallback for too-old engine versions
            return MinRequiredVersion.NotSpecified;
        }
    }
}
