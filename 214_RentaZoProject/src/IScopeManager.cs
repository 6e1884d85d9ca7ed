/*
 * Walks a scope's rows as IScopeItems, singly or in batches of a given size, and reports its
 * documents and segment count. It can insert or remove the item after the current one, restart,
 * and set up minor versions before and after the work, reported by AllVersionsCreated.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;

namespace RentaZo.Project
{
	public interface IScopeManager : IDisposable, IEnumerable<IScopeItem>
	{
		string[] NamesOfDocuments { get; }
		int NumberOfDocuments { get; }
		int NumberOfSegmentsInScope { get; }
		int EndSegmentIndex { get; }

		void RemoveItemAfterCurrent();
		void InsertItemAfterCurrent();

		string ActiveTargetLang { get; }

		void InitScopeVersioning( bool createVersionBefore, bool createVersionAfter,
			MinorVersionCreateParams paramsToVersionBefore, MinorVersionCreateParams paramsToVersionAfter = null );

		bool AllVersionsCreated { get; }

		void Restart();


		IEnumerable<IScopeItemBatch> GetEnumeratorForBatch(int batchSize);
		Guid[] GuidsOfDocuments { get; }
	}
}
