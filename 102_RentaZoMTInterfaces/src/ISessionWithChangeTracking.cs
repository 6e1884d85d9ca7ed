/*
 * Internal session that translates segments against a TM source and target pair, singly or as
 * parallel arrays, returning results that carry the translated Segment.
 */
using System;
using RentaZo.CoreStructures;

namespace RentaZo.MTInterfaces
{
    internal interface ISessionWithChangeTracking : ISession, IDisposable
	{
		TranslationResultWithChangeTracking TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget);
		TranslationResultWithChangeTracking[] TranslateCorrectSegment(Segment[] segs, Segment[] tmSources, Segment[] tmTargets);
	}
}
