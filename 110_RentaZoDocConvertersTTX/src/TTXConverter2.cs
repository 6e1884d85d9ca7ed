/*
 * Connects the bilingual TTX format to the paragraph-based converter framework. Import hands off
 * to TTXImportLogic, and export hands off to TTXExportLogic. Before import, examination reads the
 * TTX XML to detect the source and target languages. Both examine steps return the incoming task
 * itself as the only list element.
 */
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Languages;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Collections.Generic;
using System.IO.Abstractions;

namespace RentaZo.DocConverters.TTX
{
    public class TTXConverter2 : ParagraphBasedConverterBase, IParagraphBasedConverter
    {
        public const bool IsBilingualConst = true;
        public const string ExtensionDescriptionConst = "Trados Files (*.ttx)";

        public override bool IsBilingual
        {
            get { return IsBilingualConst; }
        }

        public override string ExtensionDescriptionRaw
        {
            get { return ExtensionDescriptionConst; }
        }

        /// <summary>
        /// The import logic is disposed by the using block even if a step throws. Its three steps
        /// run in a fixed order: parse, post-process, then build the result. The config is cast
        /// with `as`, so a non-TTX config reaches the logic as null.
        /// </summary>
        public override ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions pbio,
            ParagraphBasedConverterConfigBase cfg)
        {
            using (TTXImportLogic logic = new TTXImportLogic(pbio, cfg as TTXConverterConfig))
            {
                logic.ParseInput();
                logic.PostProcess();
                return logic.GetResult(cfg as TTXConverterConfig);
            }
        }

        public override void ExportDocument(
            List<TranslatableSection> sections,
            ParagraphBasedDocumentExportInfo docExportInfo,
            ParagraphBasedConverterConfigBase config)
        {
            // This is a hard cast, so a config of any other type throws InvalidCastException here,
            // unlike the `as` cast used on import.
            TTXExportLogic logic = new TTXExportLogic(docExportInfo, (TTXConverterConfig) config);
            logic.Export(sections);
        }

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null,
            string[] additionalFileNames = null)
        {
            return new TTXConverterConfig();
        }

        public override string ToString()
        {
            return "TTX Filter";
        }

        public override bool IsMyConfiguration(DocumentConverterConfigurationBase configuration)
        {
            return configuration is TTXConverterConfig;
        }

        /// <summary>
        /// Only the language fields of the task are filled in; the task is otherwise passed on
        /// unchanged.
        /// </summary>
        public List<ImportTask> ExamineFile(ImportTask importTask, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
        {
            string sourceLang = null;
            var targetLangs = new List<string>();
            tryGetLanguagesFromFile(importTask.ImportOptions.OriginalPath, targetLangs, out sourceLang);

            importTask.DetectedSourceLanguage = sourceLang;
            importTask.DetectedTargetLanguages = targetLangs.ToArray();

            return new List<ImportTask>() {
                importTask
            };
        }

        public List<ImportTask> ExamineAfterUserConfigurations(ImportTask input, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
        {
            return new List<ImportTask>() {
                input
            };
        }

        /// <summary>
        /// Loads the whole file as an XDocument and walks each Tu under TRADOStag/Body/Raw. The
        /// first Tuv's Lang gives the source, and only the first one found is kept. The second
        /// Tuv's Lang is added to a set of targets, so repeated codes collapse. For example, units
        /// with Lang EN-US/DE-DE and EN-US/DE-DE yield one source and one target. All codes are
        /// converted to three-letter ISO codes.
        /// </summary>
        private void tryGetLanguagesFromFile(string filePath, List<string> targetLangs, out string sourceLang)
        {
            sourceLang = null;
            var targetLangsHashSet = new HashSet<string>();

            XDocument mainXml;
            using (var xmlStream = DocConverterFileSystem.Default.File.OpenRead(filePath))
            {
                mainXml = XDocument.Load(xmlStream);
            }

            var enumer = mainXml.XPathSelectElements("TRADOStag/Body/Raw/Tu");
            foreach (XElement tu in enumer)
            {
                var tuvs = tu.Descendants("Tuv");
                // Descendants never returns null, so in practice only the count check matters:
                // units without a second Tuv carry no target and are skipped.
                if (tuvs == null || tuvs.Count() < 2)
                    continue;

                var attr = tuvs.First().Attributes("Lang").FirstOrDefault();
                if (sourceLang == null && attr != null)
                {
                    sourceLang = LanguageData.GetIsoCode3LetterFromSDLLanguageCode(attr.Value);
                }

                attr = tuvs.Skip(1).First().Attributes("Lang").FirstOrDefault(); // Skip the first one, since we can see/detect the source lang already
                if (attr != null)
                {
                    targetLangsHashSet.Add(LanguageData.GetIsoCode3LetterFromSDLLanguageCode(attr.Value));
                }
            }

            // The output order of the targets follows HashSet enumeration, not the order in which
            // they appear in the file.
            foreach (string lang in targetLangsHashSet)
            {
                targetLangs.Add(lang);
            }

            return;
        }

        /// <summary>
        /// TTX files reference no embedded files, so the list is always empty.
        /// </summary>
        public List<string> GetEmbeddedFilesRelativePathList(string originalPath)
        {
            return new List<string>();
        }
    }
}
