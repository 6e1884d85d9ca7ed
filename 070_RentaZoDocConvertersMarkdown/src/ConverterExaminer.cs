using System.Collections.Generic;
using System.Linq;
using RentaZo.DocConverters.Markdown.Handlers;

using RentaZo.DocConverterFramework.Sdk;
using Markdig;
using Markdig.Extensions.AutoIdentifiers;
using Markdig.Extensions.CustomContainers;
using Markdig.Extensions.Emoji;
using Markdig.Extensions.Mathematics;
using Markdig.Extensions.Tables;
using Markdig.Extensions.TaskLists;
using Markdig.Extensions.Yaml;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;
using Newtonsoft.Json;

namespace RentaZo.DocConverters.Markdown
{
    /// <summary>
    ///     Examines documents.
    /// </summary>
    static class ConverterExaminer
    {
        /// <summary>
        /// Returns the task unchanged as the only entry; no embedded files are split off at this
        /// stage.
        /// </summary>
        public static List<ImportTask> ExamineFile(ImportTask input)
        {
            var toReturn = new List<ImportTask>(1) { input };
            return toReturn;
        }

        public static List<ImportTask> ExamineAfterUserConfigurations(ImportTask input)
        {
            // Embedded tasks are not examined again, so blocks lifted out of a file are never
            // split a second time.
            if (input.IsEmbeddedObjectsImportTask)
            {
                var toReturn = new List<ImportTask>(1) { input };
                return toReturn;
            }

            MarkdownConfiguration markdownConfiguration;
            // With chained filters, only the first filter's configuration applies to the Markdown.
            // Either branch throws if the config is not a MarkdownConfiguration.
            if (input.ImportOptions.ImportConfig is IChainedConfig chainedConfig)
            {
                markdownConfiguration = (MarkdownConfiguration)chainedConfig.GetFirstFilterConfiguration();
            }
            else
            {
                markdownConfiguration = (MarkdownConfiguration)input.ImportOptions.ImportConfig;
            }

            // Embedded tasks must be attached before filtering, so the filter sees every lifted
            // block.
            AddKnownFencedCodeBlocksAndHtmlBlocksAsEmbeddedFiles(input, markdownConfiguration);
            EmbeddedObjectsHelper.FilterEmbeddedObjectsAccordingToImportOptions(input);
            return new List<ImportTask>(1) { input };
        }

        /// <summary>
        /// This method is for the server.
        /// </summary>
        public static List<string> GetEmbeddedFilesRelativePathList()
        {
            // Always empty. No embedded file paths are reported up front, because they are only
            // found while examining.
            return new List<string>();
        }

        /// <summary>
        /// Examine the input markdown matter for known fenced code blocks and saves them in a mock common storage folder, and
        /// it stores an import task for each of the fenced code blocks in the input import task which will contain the
        /// embedded object import tasks.
        /// </summary>
        /// <param name="input">The original import task.</param>
        /// <param name="configuration">The user's settings.</param>
        private static void AddKnownFencedCodeBlocksAndHtmlBlocksAsEmbeddedFiles(ImportTask input, MarkdownConfiguration configuration)
        {
            // A new storage folder is made for each call; each embedded task keeps a reference to
            // it so it can find its file.
            var commonStorage = new CommonStorage();
            commonStorage.CreateFolder();
            var markdownString = input.FileSystem.File.ReadAllText(input.ImportOptions.OriginalPath);
            var examiner = new KnownFencedCodeBlockAndHtmlBlockExaminer(markdownString, input, commonStorage, configuration);
            // Replaces any embedded objects already on the task rather than adding to them.
            input.EmbeddedObjects = examiner.EmbeddedObjectImportTaskList.ToArray();
        }
    }
}
