/*
 * Wraps a translation-memory engine object opened from a directory, optionally guarded by a named
 * system lock that is taken before opening and released on open failure or in Dispose. Each
 * instance method forwards to a static overload that takes the engine object, and each such
 * overload opens a short-lived query, modification or build session and disposes it in a finally
 * block. Deletes and updates first read the entry in a query session and then switch that session
 * to a modification session. Preceding and following context segments are cleared on writes and
 * reads unless one of two activation codes equals 1. Offline writes are also recorded in a history
 * loaded from the memory's info, and the remaining static helpers act on a directory without
 * opening an instance.
 */
using System;
using System.IO;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;
using Bridarix.Utils;
using Bridarix.Utils.Threading;
using RentaZo.TranslationMemory.Common;
using RentaZo.TMEngineWrapper;
using RentaZo.Common.Activation; // ActivationHandler (202, through 105)
using TMException = RentaZo.TranslationMemory.Common.TMException;

namespace RentaZo.TranslationMemory
{
	public partial class LocalTM : ILocalTM
	{
		/// <summary>
		/// Set once by the constructor; every instance method, Count and CreateIterator go through
		/// it.
		/// </summary>
		private TMEngineWrapper.TranslationMemory translationMemory;
		/// <summary>
		/// Stays null when the memory was opened without a system lock.
		/// </summary>
		private NamedSystemLock namedSystemLock = null;
		/// <summary>
		/// Set only after both release calls return, so if either throws, a later Dispose repeats
		/// both.
		/// </summary>
		private bool disposed = false;

		static LocalTM()
		{
			TMExceptionHandlerHelper.EnsureInit();
		}

		public void Dispose()
		{
			if (!this.disposed)
			{
                // The lock is freed after the engine object is released.
				Log.WriteVerbose("Calling TryDispose on TM engine object.");
				this.InternalTM.TryDispose();
                if (namedSystemLock != null) namedSystemLock.FreeLock();
				this.disposed = true;
			}
		}

        /// <summary>
        /// Reached only through Open. The lock is named by the guid string and carries a message
        /// formatted from a resource string with the guid and directory, and it is acquired before
        /// the engine opens the directory.
        /// </summary>
        private LocalTM(Guid guid, string directory, bool useSystemLock)
        {
            if (useSystemLock)
            {
                string lockNameFormat = RentaZoResourceManager.Instance.GetResFxString("Message.Exclusion.TM-Open", null);
                lockNameFormat = String.Format(lockNameFormat, guid.ToString(), directory);
                this.namedSystemLock = NamedSystemLock.AcquireLock(guid.ToString(),
                    lockNameFormat
                );
            }

            try
            {
                this.translationMemory = TMEngineWrapper.TranslationMemory.Open(directory);
            }
            catch (Exception )
            {
                // A failed open releases and clears the lock, so a constructor that throws leaves
                // no lock held; the bare throw keeps the original stack trace.
                if (namedSystemLock != null)
                {
                    namedSystemLock.FreeLock();
                    namedSystemLock = null;
                }
                throw;
            }
        }

		public RentaZo.TMEngineWrapper.TranslationMemory InternalTM
		{
			get { return this.translationMemory; }
		}

		public void AddEntry(RentaZo.TranslationMemory.Common.TMEntry tmEntry, bool offline)
		{
			AddEntry(this.translationMemory, tmEntry, offline);
		}

		/// <summary>
		/// Mutates the caller's tmEntry: its context segments are nulled before the add when
		/// neither activation code equals 1. The modification session is disposed even when
		/// AddEntry or the history write throws.
		/// </summary>
		public static void AddEntry(TMEngineWrapper.TranslationMemory translationMemory, RentaZo.TranslationMemory.Common.TMEntry tmEntry, bool offline)
		{
			TMEngineWrapper.ModifSession mSession = null;
			try
			{
				mSession = translationMemory.GetModifSession();
                int previewCode = ActivationHandler.GetAuthCode(109);
                int extendedCode = ActivationHandler.GetAuthCode(2000);
                if (previewCode != 1 && extendedCode != 1)
                {
                    tmEntry.PrecedingSegment = null;
                    tmEntry.FollowingSegment = null;
                }
				mSession.AddEntry(tmEntry);
				if (offline)
				{
					// The history object is loaded per call and disposed by the using block right
					// after the single add.
					using (TMHistory history = TMHistory.Load(translationMemory.Info))
					{
						history.AddEntry(tmEntry);
					}
				}
			}
			finally
			{
				if (mSession != null) mSession.TryDispose();
			}
		}

		public RentaZo.TranslationMemory.Common.TMHit[] Lookup(RentaZo.CoreStructures.Segment segment, string context, RentaZo.TranslationMemory.Common.TMQueryInfo queryInfo, bool bestOnly, RentaZo.CoreStructures.Segment precedingSegment, RentaZo.CoreStructures.Segment followingSegment)
		{
            LookupSourceInfo sourceInfoDummy;
			// Passes null LSC options and discards the source info.
			return this.Lookup(segment, context, queryInfo, bestOnly, precedingSegment, followingSegment, null, out sourceInfoDummy);
		}

		public RentaZo.TranslationMemory.Common.TMHit[] Lookup(RentaZo.CoreStructures.Segment segment, string context, RentaZo.TranslationMemory.Common.TMQueryInfo queryInfo, bool bestOnly, RentaZo.CoreStructures.Segment precedingSegment, RentaZo.CoreStructures.Segment followingSegment, RentaZo.CoreStructures.LSCOptions lscOptions, out RentaZo.TranslationMemory.Common.LookupSourceInfo sourceInfo)
		{
            return Lookup(translationMemory, segment, context, queryInfo, bestOnly, precedingSegment, followingSegment, lscOptions, DefaultRoleMask, out sourceInfo);
		}

        /// <summary>
        /// The query session takes its filters and penalty mode from queryInfo.TMFilter, or none
        /// and false when it is null. In bestOnly mode the hits from LookupSegmentBest are wrapped
        /// in a fresh result object, while the full path keeps the engine's result including its
        /// LSC hits.
        /// </summary>
        public static TMHit[] Lookup(TMEngineWrapper.TranslationMemory translationMemory, Segment segment, string context, TMQueryInfo queryInfo, bool bestOnly, Segment precedingSegment, Segment followingSegment, LSCOptions lscOptions, ulong roleMaskNPenalties, out LookupSourceInfo sourceInfo)
        {
            TMEngineWrapper.QuerySession qSession = null;
            try
            {
                qSession = translationMemory.GetQuerySession(false,
                    true,
                    (queryInfo.TMFilter != null) ? queryInfo.TMFilter.TMFilters : null,
                    (queryInfo.TMFilter != null) ? queryInfo.TMFilter.SoftFiltersAddUpPenalty : false, roleMaskNPenalties);

                TMSegmentLookupResult result;
                if (bestOnly)
                {
                    TMHit[] hits = qSession.LookupSegmentBest(segment, queryInfo, queryInfo.ReverseLookup, context, precedingSegment, followingSegment, false);
                    result = new TMSegmentLookupResult();
                    result.TMHits = hits;
                }
                else
                {
                    result = qSession.LookupSegment(segment, queryInfo, queryInfo.ReverseLookup, context, precedingSegment, followingSegment, lscOptions);
                }

                // sourceInfo is assigned before the empty check, so the caller receives it even
                // when the method returns null.
                LookupSourceInfo res = new LookupSourceInfo(result.LSCHits, translationMemory.Name);
                sourceInfo = res;

                TMHit[] hits2 = result.TMHits;
                // Returns null, not an empty array, when nothing matched.
                if (hits2 == null || hits2.Length == 0) return null;

                // Penalties are summed over every entry whose TMName equals this memory's name.
                // For example, entries of 5 and 3 for this name give 8, and a hit of 90 becomes
                // 82.
                int penalty = 0;
                if (queryInfo.TMPenalties != null)
                {
                    foreach (TMTMPenalty pen in queryInfo.TMPenalties)
                    {
                        if (pen.TMName == translationMemory.Name) penalty += pen.Penalty;
                    }
                }

                // Only a positive total is applied; a zero or negative sum leaves rates unchanged.
                if (penalty > 0)
                {
                    foreach (TMHit h in hits2)
                    {
                        h.MatchRate = h.MatchRate - penalty;
                    }
                }

                if (bestOnly)
                {
                    // Keeps every hit whose rate is at least the first hit's rate. For example,
                    // rates 95, 95, 80 yield the first two hits.
                    int maxRate = hits2[0].MatchRate;
                    return Array.FindAll(hits2, delegate(TMHit chit) { return chit.MatchRate >= maxRate; });
                }
                else return hits2;
            }
            finally
            {
                if (qSession != null) qSession.TryDispose();
            }
        }

        public ConcordanceResult ConcordanceEx(string[] texts, ConcordanceSettings settings, bool reverseLookup, TMSettingsFilter tmSettings)
		{
			return ConcordanceEx(this.translationMemory, texts, settings, reverseLookup, tmSettings);
		}

		/// <summary>
		/// Unlike Lookup, the query session is opened with false as its second flag, and the
		/// default role mask is used. A null tmSettings means no filters and no add-up penalty.
		/// </summary>
		public static ConcordanceResult ConcordanceEx(TMEngineWrapper.TranslationMemory translationMemory, string[] texts, ConcordanceSettings settings, bool reverseLookup, TMSettingsFilter tmSettings)
		{
			TMEngineWrapper.QuerySession qSession = null;

			try
			{
                qSession = translationMemory.GetQuerySession(false, false,
                    (tmSettings != null) ? tmSettings.TMFilters : null,
                    (tmSettings != null) ? tmSettings.SoftFiltersAddUpPenalty : false, DefaultRoleMask);

				ConcordanceResult result = qSession.ConcordanceEx(texts, reverseLookup, settings);

				return result;
			}
			finally
			{
				if (qSession != null) qSession.TryDispose();
			}
		}

		public TMEntry GetEntry(int key)
		{
			return GetEntry(this.translationMemory, key);
		}

		/// <summary>
		/// A missing key gives null, which is passed through. Context segments are cleared only on
		/// a found entry when neither activation code equals 1.
		/// </summary>
		public static TMEntry GetEntry(TMEngineWrapper.TranslationMemory translationMemory, int key)
		{
			TMEngineWrapper.QuerySession qSession = null;
			try
			{
				qSession = translationMemory.GetQuerySession(false);
				TMEntry entry = qSession.GetEntryByKey(key);
                int previewCode = ActivationHandler.GetAuthCode(109);
                int extendedCode = ActivationHandler.GetAuthCode(2000);
                if (entry != null && previewCode != 1 && extendedCode != 1)
                {
                    entry.PrecedingSegment = null;
                    entry.FollowingSegment = null;
                }
                return entry;
			}
			finally
			{
				if (qSession != null) qSession.TryDispose();
			}
		}

		public void DeleteEntry(int key)
		{
			DeleteEntry(this.translationMemory, key);
		}

		/// <summary>
		/// The query session is opened with true so it can later be switched to a modification
		/// session. A key with no entry throws EntryDeletedException before any modification
		/// starts.
		/// </summary>
		public static void DeleteEntry(TMEngineWrapper.TranslationMemory translationMemory, int key)
		{
			TMEngineWrapper.QuerySession qSession = null;
			TMEngineWrapper.ModifSession mSession = null;
			try
			{
                qSession = translationMemory.GetQuerySession(true);
				
				TMEntry entry = qSession.GetEntryByKey(key);
				if (entry == null) throw new EntryDeletedException();

				mSession = translationMemory.SwitchToModif(qSession);

				mSession.DeleteEntries(new int[] { key });
			}
			finally
			{
				// The modification session is disposed before the query session it was switched
				// from.
				if (mSession != null) mSession.TryDispose();
				if (qSession != null) qSession.TryDispose();
			}
		}

		public void UpdateEntry(RentaZo.TranslationMemory.Common.TMEntry entry, bool offline)
		{
			UpdateEntry(this.translationMemory, entry, offline);
		}

		/// <summary>
		/// Optimistic concurrency: the caller's Modified stamp must equal the stored one, or
		/// OptimisticConcurrencyException is thrown and nothing is written.
		/// </summary>
		public static void UpdateEntry(TMEngineWrapper.TranslationMemory translationMemory, RentaZo.TranslationMemory.Common.TMEntry entry, bool offline)
		{
			TMEngineWrapper.QuerySession qSession = null;
			TMEngineWrapper.ModifSession mSession = null;
			try
			{
                qSession = translationMemory.GetQuerySession(true);
				
				TMEntry foundEntry = qSession.GetEntryByKey(entry.Key);
				if (foundEntry == null) throw new EntryDeletedException();

				if (!DateTimeHelper.Equals(foundEntry.Modified, entry.Modified))
                    throw
                        new OptimisticConcurrencyException(ConflictSubject.Entry);

				// The new UTC stamp is written onto the caller's object before the change, so the
				// caller holds the stamp that the next update must match. The stamp stays on the
				// object even if the later change throws.
				entry.Modified = DateTime.UtcNow;
				mSession = translationMemory.SwitchToModif(qSession);

                int previewCode = ActivationHandler.GetAuthCode(109);
                int extendedCode = ActivationHandler.GetAuthCode(2000);
                // Context segments are cleared on the caller's entry itself before it is written.
                if (previewCode != 1 && extendedCode != 1)
                {
                    entry.PrecedingSegment = null;
                    entry.FollowingSegment = null;
                }
				mSession.ChangeEntry(entry.Key, entry);

				if (offline)
				{
					using (TMHistory history = TMHistory.Load(translationMemory.Info))
					{
						history.ChangeEntry(entry);
					}
				}
			}
			finally
			{
				if (mSession != null) mSession.TryDispose();
				if (qSession != null) qSession.TryDispose();
			}
		}

		public int Count
		{
			// Read from the engine's info rather than counted.
			get { return this.translationMemory.Info.EntryNumber; }
		}

		public TMIterator CreateIterator(bool forLongQuery, LifecycleManagedResourceTag tag)
		{
			// Tags the iterator with the old engine type and hands it the guid, the name and this
			// memory's engine object.
			return new TMIterator(TMEngineType.OldTMEngine, this.translationMemory.Info.Guid, this.translationMemory.Name, this.translationMemory, forLongQuery, tag);
		}

		/// <summary>
		/// New entries are added with unknown properties and pick-list values expanded and bad
		/// property types ignored, then the changed entries are applied. All of it goes through one
		/// build session and a single Commit. If any step throws, Commit is not reached and the
		/// builder is still disposed.
		/// </summary>
		public static void StoreOfflineChanges(RentaZo.TMEngineWrapper.TranslationMemory tm, List<TMEntry> newEntries, List<TMEntry> changedEntries)
		{
			TMEngineWrapper.BuildSession builder = null;
			TMStorageBehavior behavior = TMStorageBehavior.CreateConfirm(
				TMNewPropertyBehavior.Expand,
				TMNewPickListValueBehavior.Expand,
				TMBadPropertyTypeBehavior.Ignore);
			try
			{
				builder = tm.GetBuildSession(LifecycleManagedResourceTag.OfflineChanges);
				for (int i = 0; i < newEntries.Count; i++)
					builder.AddEntry(newEntries[i], behavior);
				for (int i = 0; i < changedEntries.Count; i++)
					builder.ChangeEntry(changedEntries[i]);
				builder.Commit();
			}
			finally
			{
				if (builder != null) builder.TryDispose();
			}
		}

		/// <summary>
		/// The engine object is disposed right after reading its guid, so the caller must call Open
		/// to use the new memory.
		/// </summary>
		public static Guid Create(RentaZo.TranslationMemory.Common.TMCreateInfo createInfo)
		{
            TMEngineWrapper.TranslationMemory translationMemory = TMEngineWrapper.TranslationMemory.Create(createInfo);
            Guid uid = translationMemory.Info.Guid;
            translationMemory.TryDisposeDirect();
            return uid;
        }

        /// <summary>
        /// The second log line is written only if construction succeeds, because a failed open
        /// throws out of the constructor.
        /// </summary>
        public static LocalTM Open(Guid guid, string directory, string name, bool useSystemLock)
        {
            Log.WriteVerbose("Try to load TM: " + name + ", " + guid);
            LocalTM ltm = new LocalTM(guid, directory, useSystemLock);
            Log.WriteVerbose("TM loaded: " + name + ", " + guid);
            return ltm;
		}

		public static void UpdateInfo(string directory, TMUpdateInfo updateInfo)
		{
			TMEngineWrapper.TranslationMemory.SetInfo(directory, updateInfo);
		}

		/// <summary>
		/// A missing directory throws TMException by default, or returns null when throwIfNotFound
		/// is false.
		/// </summary>
		public static TMInfo GetInfo(string directory, bool throwIfNotFound = true)
		{
			bool dirExists = Directory.Exists(directory);
			if (!dirExists)
			{
				if(throwIfNotFound)
					throw new TMException("The TM has been deleted.");
				else
					return null;
			}

			return RentaZo.TMEngineWrapper.TranslationMemory.GetInfo(directory);
		}

		private void throwResourceNotFoundException(Guid tmGuid)
		{
			throw new ResourceNotFoundException(
				tmGuid,
				ExceptionMessageSources.QueriedTM,
				ResourceUI.GetMessageIdRT(ResourceUI.Msgs.MSG_RESOURCE_NOT_EXIST_IN_TYPE, "TM"),
				new string[] { tmGuid.ToString() }
			);
		}

        /// <summary>
        /// Uses the same guid-based lock name as the constructor but a delete message. The lock is
        /// released with Dispose in finally, whether or not the engine delete throws.
        /// </summary>
        public static void Delete(Guid guid, string directory)
        {
            NamedSystemLock namedSystemLock = null;
            try
            {
                string lockNameFormat = RentaZoResourceManager.Instance.GetResFxString("Message.Exclusion.TM-Delete", null);
                lockNameFormat = String.Format(lockNameFormat, guid.ToString(), directory);
                namedSystemLock = NamedSystemLock.AcquireLock(guid.ToString(),
                    lockNameFormat);

                TMEngineWrapper.TranslationMemory.Delete(directory);
            }
            finally
            {
                if (namedSystemLock != null) namedSystemLock.Dispose();
            }
        }

		public static TMMetaScheme GetMetaScheme(string tmDirectory)
		{
			// Checks for null and for an existing directory before calling the engine.
			if (tmDirectory == null) throw new ArgumentNullException("tmDirectory");
			if (!Directory.Exists(tmDirectory))
				throw new Exception("The specified TM does not exist.");

			return TMEngineWrapper.TranslationMemory.GetMetaScheme(tmDirectory);
		}

		public static void SetMetaScheme(string tmDirectory, TMMetaScheme newscheme)
		{
			// Both arguments are checked for null before the directory check, so a null scheme is
			// reported even for a missing memory.
			if (tmDirectory == null) throw new ArgumentNullException("tmDirectory");
			if (newscheme == null) throw new ArgumentNullException("newscheme");

			if (!Directory.Exists(tmDirectory))
				throw new Exception("The specified TM does not exist.");

			TMEngineWrapper.TranslationMemory.SetMetaScheme(tmDirectory, newscheme);
		}

		public static bool AreFiltersApplicable(string tmDirectory, List<TMFilter> fList)
		{
			// Only null checks are made here; the directory's existence is not checked before
			// calling the engine.
			if (tmDirectory == null) throw new ArgumentNullException("tmDirectory");
			if (fList == null) throw new ArgumentNullException("fList");

			return TMEngineWrapper.TranslationMemory.AreFiltersApplicable(tmDirectory, fList);
		}

		public static bool ArePropertiesApplicable(string tmDirectory, TMEntryMetadata metadata)
		{
			// As with the filter check, only null arguments are rejected before delegating.
			if (tmDirectory == null) throw new ArgumentNullException("tmDirectory");
			if (metadata == null) throw new ArgumentNullException("metadata");

			return TMEngineWrapper.TranslationMemory.ArePropertiesApplicable(tmDirectory, metadata);
		}
	}
}
