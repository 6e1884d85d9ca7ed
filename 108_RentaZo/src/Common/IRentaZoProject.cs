/*
 * Project contracts: a resource manager returning segment iterators by Guid for local TMs,
 * translation documents and reference documents, and a project exposing that manager with its
 * directory, target language and review session count.
 */
using System;
using Bridarix.Utils;
using RentaZo.Common.Interfaces;
using RentaZo.Common;

namespace RentaZo.Common
{
    public interface IProjectResourceManager
    {
        RentaZo.ApplicationFramework.ISegmentIteratorProvider GetLocalTMSegmentIteratorProvider(Guid tmGuid);
        RentaZo.ApplicationFramework.ISegmentIteratorProvider GetTranslationDocSegmentIteratorProvider(Guid documentGuid);
        /// <summary>
        /// A reference document is looked up within a corpus, so both Guids are passed.
        /// </summary>
        RentaZo.ApplicationFramework.ISegmentIteratorProvider GetReferenceDocSegmentIteratorProvider(Guid corpusGuid, Guid refDocGuid);
    }

    public interface IRentaZoProject : IProject
    {
        IProjectResourceManager ProjectResourceManager { get; }

        string ProjectDirectory { get; }
        Language CurrentTargetLang { get; }

		int MonoLingReviewSessionCount { get; }
    }
}
