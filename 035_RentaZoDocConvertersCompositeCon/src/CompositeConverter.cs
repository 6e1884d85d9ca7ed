/*
 * Examination requests are handed off to a "top-level" converter, which is looked up by the filter
 * name stored in a CompositeConfiguration. When the configuration is of another type, or the
 * resolved converter cannot examine files, the input task comes back unchanged as a one-item list.
 * GetDefaultConfiguration and IsMyConfiguration tie this converter to CompositeConfiguration.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.CompositeConverter
{
	public class CompositeConverter : ParagraphBasedConverterBase, IParagraphBasedConverter, IDocumentExaminer
	{
		public const string ExtensionDescriptionConst = "Composite converter";

		/// <summary>
		/// These tag and attribute names are internal, so only code in this assembly can refer to
		/// them.
		/// </summary>
		internal const string PITagName = "mq:pi";
		internal const string PINameAttribute = "name";
		internal const string PIValueAttribute = "value";
		internal const string PIInstructionAttribute = "instruction";


		/// <summary>
		/// The description is fixed and does not depend on any configuration.
		/// </summary>
		public override string ExtensionDescriptionRaw
        {
            get
            {
                return ExtensionDescriptionConst;
            }
        }
        
		public override ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions pbio, ParagraphBasedConverterConfigBase documentConverterConfigurationBase)
		{
            pbio.ProgressListener.MaxProgress = 100;
            return null;
		}
        
		public override void ExportDocument(List<TranslatableSection> sections, ParagraphBasedDocumentExportInfo docExportInfo, ParagraphBasedConverterConfigBase config)
		{
            throw new NotImplementedException();
		}

		/// <summary>
		/// Both file-name arguments are ignored, and each call builds a fresh
		/// CompositeConfiguration.
		/// </summary>
		public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
		{
			return new CompositeConfiguration();
		}

		
		public override string ToString()
		{
			return "Composite filter";
		}

		/// <summary>
		/// This matches GetDefaultConfiguration: a CompositeConfiguration or any subclass of it is
		/// accepted.
		/// </summary>
		public override bool IsMyConfiguration(DocumentConverterConfigurationBase configuration)
		{
			return configuration is CompositeConfiguration;
		}

        public List<ImportTask> ExamineFile(ImportTask input, IProgressContext progress,
            Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
        {
            // The "as" cast yields null for a configuration of another type, and such a task then
            // falls through to the pass-through result.
            CompositeConfiguration configuration = input.ImportOptions.ImportConfig as CompositeConfiguration;
            if (configuration != null)
            {
                // The converter is resolved by its filter name through the shared factory
                // singleton.
                IDocumentConverter converter = DocumentConverterFactoryProvider.Instance.GetConverterByFilterName(configuration.TopLevelConverterName, null);
                // A null lookup result, or a converter that does not implement IDocumentExaminer,
                // fails this pattern match.
                if (converter is IDocumentExaminer examiner)
                    return examiner.ExamineFile(input, progress, converterCreatorFactoryMethod);
            }
            // The fallback result holds just the original task, so this path never returns an
            // empty list.
            return new List<ImportTask>() { input};
        }
        /// <summary>
        /// This mirrors ExamineFile but forwards to the examiner's step that runs after user
        /// configuration.
        /// </summary>
        public List<ImportTask> ExamineAfterUserConfigurations(ImportTask input, IProgressContext progress,
            Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
        {
            CompositeConfiguration configuration = input.ImportOptions.ImportConfig as CompositeConfiguration;
            if (configuration != null)
            {
                IDocumentConverter converter = DocumentConverterFactoryProvider.Instance.GetConverterByFilterName(configuration.TopLevelConverterName, null);
                if (converter is IDocumentExaminer examiner)
                    return examiner.ExamineAfterUserConfigurations(input, progress, converterCreatorFactoryMethod);
            }
            return new List<ImportTask>() { input };
        }
        
        public List<string> GetEmbeddedFilesRelativePathList(string originalPath)
        {
            return new List<string>();
        }

        public bool ExamineOneEmptyIntersectOfCommonLangCodesBetweenImportTasksVsIncomingLanguages(ImportTask input)
        {
            throw new NotImplementedException();
        }
    }
}
