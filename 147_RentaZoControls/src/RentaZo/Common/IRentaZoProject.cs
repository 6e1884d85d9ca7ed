/*
 * Extends the project interface with its resource manager, directory, current target language and
 * monolingual review session count. The resource manager returns segment iterator providers for a
 * local TM, a translation document, or a reference document within a corpus, each looked up by
 * Guid.
 */
using RentaZo.Common.Interfaces;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using System;

namespace RentaZo.Common
{
    public interface IRentaZoProject : IProject
    {
        IProjectResourceManager ProjectResourceManager { get; }
        string ProjectDirectory { get; }
        Language CurrentTargetLang { get; }
        int MonoLingReviewSessionCount { get; }
    }

    public interface IProjectResourceManager
    {
        ISegmentIteratorProvider GetLocalTMSegmentIteratorProvider(Guid tmGuid);
        ISegmentIteratorProvider GetTranslationDocSegmentIteratorProvider(Guid documentGuid);
        ISegmentIteratorProvider GetReferenceDocSegmentIteratorProvider(Guid corpusGuid, Guid refDocGuid);
    }
}
