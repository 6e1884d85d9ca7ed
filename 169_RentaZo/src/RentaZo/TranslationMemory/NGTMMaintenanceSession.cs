/*
 * Adapts maintenance work on one named translation memory (entry import, reindex progress and
 * import statistics) onto an NGTMEngine. Each imported entry goes straight to the engine's
 * AddEntry, and the outcome types are tallied in importStat, which MergeTMXEntries later copies
 * into the caller's TMImportStats. Neither progress method reads progress from the engine: each
 * call adds 1/VirtualStepsCount to a fraction, caps it at 1 and scales it to a range top, so with
 * the defaults ten calls reach the end. ReindexMemory resets the repair fraction and the cached
 * entry count, so RepairProgress counts from zero after it.
 */
namespace RentaZo.TranslationMemory
{
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
// using RentaZo.Common.Exception; (no part holds this namespace)
using RentaZo.Common.Job;
using NGTM;
	using NGTM.Model;
	using NGTM.Model.Extensions;
	using NGTM.Model.Commands;
	using Bridarix.Utils;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.TranslationMemory.Common;


	public class NGTMMaintenanceSession : IMaintenanceSession, ITryDisposable, ILifecycleManaged
	{
		DateTime parseStarted = DateTime.UtcNow;
		public DateTime LastAccessed { get; private set; } = DateTime.UtcNow;
		int importedEntryCount;
		/// <summary>
		/// Keyed by every AddEntryResultType value and preset to zero in the constructor, so the
		/// increments in AddImportedEntry and the direct reads in MergeTMXEntries never meet a
		/// missing key.
		/// </summary>
		Dictionary<AddEntryResultType, int> importStat = new Dictionary<AddEntryResultType, int>();
		
		/// <summary>
		/// With this top of 1000 and ten steps, successive progress calls report 100, 200, … 1000,
		/// and stay at 1000 after that.
		/// </summary>
		public int VirtualProcessRangeTop { get; private set; } = 1000;
		public int VirtualStepsCount { get; private set; } = 10;
		double virtualReindexProcess;
		double virtualImportProcess;
		public int VirtualImportRangeTop { get; private set; } = 1000;
		private readonly NGTMEngine tmEngine;
		private readonly string tmName;
		
		/// <summary>
		/// -1 means the count has not been fetched yet; ReindexMemory sets it back to -1 so the
		/// next read fetches it again.
		/// </summary>
		int entryCount = -1;

			public int EntryCount
			{
				get {
					// Loaded lazily from the engine on first read; if the engine returns no info
					// the value stays -1, is returned as -1, and the next read asks again.
					if (entryCount < 0)
					{
						TMInfo info = tmEngine.GetInfoByName(tmName, true);
						if (info != null)
							entryCount = info.EntryNumber;
					}
					return entryCount;
				}
			}

		public NGTMMaintenanceSession(NGTMEngine tmEngine, string tmName)
		{
			this.tmEngine = tmEngine;
			this.tmName = tmName;

			parseStarted = DateTime.UtcNow;

			// preset importStat
			foreach (AddEntryResultType item in Enum.GetValues(typeof (AddEntryResultType)))
			{
				importStat[item] = 0;
			}
		}


		public void AbortTMImport()
		{
		}

		public void AddImportedEntry(TMEntry tmEntry, TMStorageBehavior storageBehavior)
		{
			// Only the Unconditional storage mode passes true as the engine's third argument;
			// every other mode passes false.
			AddEntryResult result = tmEngine.AddEntry(tmName, tmEntry, storageBehavior.StorageMode == TMStorageModes.Unconditional);

			// A null result or null inner Result is not tallied by type, but the entry is still
			// counted below, so the reported entry totals can exceed the sum of the three tallies.
			if (result != null && result.Result != null)
				importStat[result.Result.ResultType]++;

			importedEntryCount++;
		}

		public void ImportProgress(ref int progress, ref int extra)
		{
			// Example with ten steps: the third call raises the fraction to about 0.3, and 0.3 ×
			// 1000 rounds to 300.
			virtualImportProcess = Math.Min(1.0, virtualImportProcess + 1.0 / VirtualStepsCount);
			progress = (int)Math.Round(virtualImportProcess * VirtualImportRangeTop, MidpointRounding.AwayFromZero);
			extra = 0;
		}

		public void MergeTMXEntries(TMImportStats result)
		{

			// Both entry totals report the number of AddImportedEntry calls, and both times are
			// reported as zero.
			result.entries1 = importedEntryCount;
			result.entries2 = importedEntryCount;
			result.time1 = 0;
			result.time2 = 0;
			result.Result = TMImportStats.eResult.OK;
			result.TMNewEntries = importStat[AddEntryResultType.Unique];
			result.TMExistingKept = importStat[AddEntryResultType.Nonunique];
			result.TMExistingChanged = importStat[AddEntryResultType.Overwrite];
		}

		public void ReindexMemory()
		{
			virtualReindexProcess = 0;
			entryCount = -1;
		}

		public void RepairProgress(ref int progress, ref int entriesIndexed)
		{
			virtualReindexProcess = Math.Min(1.0, virtualReindexProcess + 1.0 / VirtualStepsCount);
			progress = (int)Math.Round(virtualReindexProcess * VirtualProcessRangeTop, MidpointRounding.AwayFromZero);
			// The same fraction is scaled by EntryCount, e.g. 0.3 with 2,000 entries gives 600; if
			// the count cannot be fetched, EntryCount is -1 and this yields 0 or -1.
			entriesIndexed = (int)Math.Round(virtualReindexProcess * this.EntryCount, MidpointRounding.AwayFromZero);
		}

		public void Touch()
		{
			TMInfo info = tmEngine.GetInfoByName(tmName, false);
			// LastAccessed is what lifecycle management reads to judge how recently the session
			// was used.
			LastAccessed = DateTime.UtcNow;
		}

		/// <summary>
		/// Disposal always reports success and releases nothing itself.
		/// </summary>
		public bool TryDispose() => true;
		public bool TryDisposeDirect() => true;
	}
}
