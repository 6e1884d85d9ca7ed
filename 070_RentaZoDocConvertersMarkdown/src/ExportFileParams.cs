using System;
using System.IO;
using System.IO.Abstractions;
using System.Security.Claims;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.Markdown
{
    /// <summary>
    /// Params for export.
    /// </summary>
    internal class ExportFileParams
    {
        /// <summary>
        /// FileSystem.
        /// </summary>
        public IFileSystem FileSystem { get; private set; }

        /// <summary>
        /// The stream to write the exported stuff in.
        /// </summary>
        public StreamWriter ExportedFileStreamWriter { get; private set; }

        /// <summary>
        /// Stores the index of the last processed char of the original markdown string.
        /// In the MarkdownObject tree, the sibling MarkdownObjects are increasing indexes.
        /// </summary>
        public int IndexOfAlreadyProcessedText { get; private set; }

        /// <summary>
        /// The original markdown string.
        /// </summary>
        public string MarkdownString { get; private set; }

        /// <summary>
        /// Constructor for ExportParams.
        /// </summary>
        /// <param name="writer">The writer to write the exported stuff in.</param>
        /// <param name="markdownString">The original markdown string.</param>
        public ExportFileParams(StreamWriter writer, string markdownString)
        {
            this.ExportedFileStreamWriter = writer;
            this.MarkdownString = markdownString;

            // storing this in ExportFileParams is for testability.
            this.FileSystem = DocConverterFileSystem.Default;
        }

        /// <summary>
        /// The index can only move forward, because sibling Markdown objects are visited in order
        /// of their start positions. Setting the same value again is allowed.
        /// </summary>
        public void SetIndexOfAlreadyProcessedText(int value)
        {
            if (value < this.IndexOfAlreadyProcessedText)
            {
                // Moving back would write source text twice into the export.
                throw new Exception("The value to be set to IndexOfAlreadyProcessedText is less then the actual value.");
            }
            this.IndexOfAlreadyProcessedText = value;
        }
    }
}
