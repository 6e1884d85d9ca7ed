using System;

namespace RentaZo.Common.ResFx
{
    [Serializable]
    public enum ResourceSharingMode
    {
        /// <summary>
        /// Atomic exports and imports in a single file.
        /// </summary>
        Atomic,  // export/import happens in one piece, one file; implementations already available (presentation layer)

        /// <summary>
        /// Incremental needs the handler to support deltas, with items marked by
        /// IIncrementalResourceDataItem.
        /// </summary>
        Incremental, // export/import happens in a series of smaller deltas and can be incremental; for this, we need special IF-implementations

        /// <summary>
        /// Custom uses a mechanism already implemented for the document itself.
        /// </summary>
        Custom, // this is an ending state; export/import mechanism is already implemented for this document

        // Names the whole-file handlers use for the atomic mode: 074's SegmentationHandler (an AtomicResourceHandlerBase)
        // and 082's FilterConfigResourceHandler.
        Global = Atomic,
        ViaServerToClient = Atomic,
        // Names 183's handlers use (not saved by name): the atomic ones (LQA, MT settings, segmentation rules, web search)
        // and the incremental ones (AutoCorrect, non-translatables), each matching its handler's base class.
        PerProject = Atomic,
        NonSharable = Atomic,
        Server = Atomic,
        AllLanguageSpecificsInOnePackage = Atomic,
        RentaZo = Atomic,
        TMTB = Incremental,
        SharedByAllDocuments = Incremental,
        // 177's IgnoreListResourceHandler (an IncrementalResourceHandlerBase).
        MultiSharedReadWrite = Incremental,
        // 214's ExportPathResourceHandler (a rule is one small XML data file).
        Wagon = Atomic,
        // 016's CorpusSettingsResourceHandler (the corpus settings are one XML file).
        Machine = Atomic
    }
}
