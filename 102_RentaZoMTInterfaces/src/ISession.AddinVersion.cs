/*
 * Defines a disposable translation session that takes one segment or an array of segments, each
 * with tmSource and tmTarget segments, and returns TranslationResult values.
 */
using System;

using RentaZo.Addins.Common.DataStructures;

namespace RentaZo.MTInterfaces
{
	public interface ISession : IDisposable
	{
		TranslationResult TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget);
	
		TranslationResult[] TranslateCorrectSegment(Segment[] segs,
			Segment[] tmSources, Segment[] tmTargets);
	}
}
