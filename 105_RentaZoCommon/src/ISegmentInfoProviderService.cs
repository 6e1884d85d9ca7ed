using System;

namespace RentaZo.Common
{
	/// <summary>
	/// The segment checker SegmentInfoService holds: asked, when a translation segment changes,
	/// to run the info (QA) providers over it and write the errors and warnings found into the
	/// segment's status (120's SegmentInfoProviderService implements it; 177's TranslationDocument
	/// and 120's TranslationDocImportController call it). Written from those callers (no part
	/// holds it): the one member they call.
	/// </summary>
	public interface ISegmentInfoProviderService
	{
		void HandleTranslationSegmentChanged(RentaZo.CoreStructures.Segment source, RentaZo.CoreStructures.Segment target, TranslationSegmentStatus tss,
			string trDocName, Guid documentId, IInfoProviderEnvironment ie, bool onlyFastProviders, bool onlyErrors);
	}

	/// <summary>
	/// What a document hands its segment checker about itself (languages, filter and QA
	/// configuration: 222's QAEnvironment); the checker passes it on to its providers and calls no
	/// member of it.
	/// </summary>
	public interface IInfoProviderEnvironment
	{
	}
}
