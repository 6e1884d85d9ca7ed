/*
 * Presents the segments of a translation memory as an IEnumerator of SegmentPairData by driving a
 * TMIterator built in the constructor. When isreverse is set, source and target are swapped in
 * each pair. The constructor calls Reset, so the cursor starts one step before the first entry and
 * the first MoveNext lands on that entry. Dispose releases the iterator only once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.TMEngineWrapper;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory
{
	using TranslationMemory = RentaZo.TMEngineWrapper.TranslationMemory;
	public class TMSegmentEnumerator : IEnumerator<SegmentPairData>
	{
		private readonly TMIterator tmIterator;
		private readonly bool isreverse;
		private bool isDisposed;
	
		public TMSegmentEnumerator(TMEngineType tmType, Guid tmGuid, string tmName, TranslationMemory localTM, bool isreverse)
		{
			this.tmIterator = new TMIterator(tmType, tmGuid, tmName, localTM, true, RentaZo.Common.ResFx.Heavy.LifecycleManagedResourceTag.Unspecified);
			this.isreverse = isreverse;
			Reset();
		}

		public void Dispose()
		{
          // A second Dispose call returns here and does not dispose the iterator again.
          if (isDisposed)
		  {
			 return;
		  }

		  if (this.tmIterator != null)
		  {
			  this.tmIterator.Dispose();
		  }

		  isDisposed = true;
		}

		public SegmentPairData Current
		{
			get
			{
				// A reversed enumerator returns the target segment as source and the source
				// segment as target, keeping the same key.
				if (!isreverse) {
					return new SegmentPairData(tmIterator.GetCurrent().Key, tmIterator.GetCurrent().SourceSegment, tmIterator.GetCurrent().TargetSegment);
				}
			    return new SegmentPairData(tmIterator.GetCurrent().Key, tmIterator.GetCurrent().TargetSegment, tmIterator.GetCurrent().SourceSegment);
			}
		}

		object IEnumerator.Current
		{
			get { return this.Current; }
		}

		public bool MoveNext()
		{
			// Advancing is skipped once at end, so further calls keep returning false instead of
			// moving past the end.
			if (!tmIterator.IsEof())
			{
				this.tmIterator.MoveNext();
			}
			return !this.tmIterator.IsEof();
		}

		public void Reset()
		{
			// Stepping back from the first entry unless already at the start puts the cursor
			// before the first entry, matching the IEnumerator rule that MoveNext comes before
			// Current.
			this.tmIterator.MoveFirst();
			if (!this.tmIterator.IsBof())
			{
				this.tmIterator.MovePrev();
			}
		}
	}
}
