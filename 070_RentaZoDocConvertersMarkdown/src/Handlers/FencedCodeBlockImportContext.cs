/*
 * Bundles what one fenced code block needs during import: its info string, its running number, the
 * code block import option, the embedded-object flags, the shared import context and the
 * dictionary of line counts per part label.
 */
using System.Collections.Generic;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    internal class FencedCodeBlockImportContext
    {
        public FencedCodeBlockImportContext(string infoString, int fencedCodeBlockNumber, CodeBlocksImportOptions codeBlocksImportOptions, bool importKnownTypesAsEmbeddedObjects,
            ImportContext importContext, Dictionary<int, int> lineCountBelongingToOnePartLabel, bool importEmbeddedObjects)
        {
            // ToLowerInvariant throws on a null info string; lowering means later checks see, for
            // example, JSON as json.
            InfoString = infoString.ToLowerInvariant();
            FencedCodeBlockNumber = fencedCodeBlockNumber;
            CodeBlocksImportOptions = codeBlocksImportOptions;
            ImportKnownTypesAsEmbeddedObjects = importKnownTypesAsEmbeddedObjects;
            ImportContext = importContext;
            LineCountBelongingToOnePartLabel = lineCountBelongingToOnePartLabel;
            ImportEmbeddedObjects = importEmbeddedObjects;
        }

        #region Properties
        public string InfoString { get; }

        public int FencedCodeBlockNumber { get; }

        public CodeBlocksImportOptions CodeBlocksImportOptions { get; }

        public bool ImportKnownTypesAsEmbeddedObjects { get; }

        public ImportContext ImportContext { get; }

        public Dictionary<int, int> LineCountBelongingToOnePartLabel { get; }

        public bool ImportEmbeddedObjects { get; }
        
        #endregion
    }
}
