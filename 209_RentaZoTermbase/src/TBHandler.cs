using System;
using System.Linq;

using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.Application;
using RentaZo.TranslationEnvironment;
using Bridarix.Utils;
using RentaZo.Termbase.GUI.BatchLookup;
using RentaZo.Termbase.GUI.LookupParams;
using RentaZo.Controls.Application.UserSettings;


namespace RentaZo.Termbase
{
	/// <summary>
	/// Represents a handler object to handle lookups.
	/// It can be a handler for a local TB, for an online TB or for several local and online TBs.
	/// </summary>
	public abstract class TBHandler : AsyncLookupHandlerBase
	{
		private Segment segmentToLookup = null;
		private LanguagePair languagePairForLookup;
		private int lookupSessionId = -1;
		private bool sourceLangTermsLookup = true;

		public bool StrictSubLanguageMatching = false;
		public bool OmitHitsWithNoTargetTerm = false;

		protected BatchTBLookupParams batchTBLookupParams;

		/// <summary>
		/// Project default termbase look up setting aligns with termbase project settings's options (TBLocalSettings.defaultTBLookupSettings),
		/// in contrast to <see cref="ProjectTBManager.DefaultTBSettings"/> which matches with document's options.
		///
		/// In general this will be used with <see cref="EntryInfo"/> to prepare each termbase query's search parameters
		/// during termbase lookup.
		/// </summary>
		public TBSettings ProjectDefaultSettings;

		/// <summary>
		/// Contains termbase entry editing information, such as allow lookup from selection, filling database fields with formatted qv text, and username of modifier.
		/// Generally used with <see cref="ProjectDefaultSettings"/> while preparing termbase query search parameters during lookup.
		/// </summary>
		public TBEntryInfo EntryInfo;

		/// <summary>
		/// Project's termbase collection
		/// </summary>
		protected TBProjectInfo[] infoCollection;

		protected TBHandler( string logForSource,  bool strictSubLanguageMatching, bool omitHitsWithNoTargetTerm )
			: base( logForSource )
		{
			this.StrictSubLanguageMatching = strictSubLanguageMatching;
			this.OmitHitsWithNoTargetTerm = omitHitsWithNoTargetTerm;
		}

		public TBProjectInfo[] InfoCollection
		{
			get
			{
				return infoCollection;
			}
		}

		public void SetProjectInfos( TBProjectInfo[] values )
		{
			infoCollection = values;
		}

		/// <summary>
		/// Takes the pending segment under the lock and clears it, so each queued request is looked
		/// up once. A newer request revives a cancelled handler.
		/// </summary>
		protected override void onProcessData( out int lookupSessionId )
		{
			Segment segment;
			LanguagePair languagePair;
			bool sourceTermsLookup;
			lock( syncRoot )
			{
				// Only a newly queued segment resets the cancel flag. A cancel with nothing
				// pending stays in effect.
				if( segmentToLookup != null && cancelled )
					cancelled = false;
				lookupSessionId = this.lookupSessionId;
				segment = this.segmentToLookup;
				languagePair = this.languagePairForLookup;
				sourceTermsLookup = this.sourceLangTermsLookup;
				this.segmentToLookup = null;
				this.lookupSessionId = -1;

				signalDataConsumed();
			}

			// Nothing was queued, or onCancel cleared it, so there is nothing to look up.
			if( segment == null )
				return;

			// Async lookups always build their settings from the fields stored by AsyncLookup, so
			// no TB ID filter is passed here.
			internalLookup( segment, true, new TBLookupSettings( languagePair.ToLangCodePair(), sourceTermsLookup, true ), lookupSessionId, false );
		}

		/// <summary>
		/// Counts the number of TBs the specific lookup would use.
		/// </summary>
		public int CountTBsForBatchLookup( BatchTBLookupParams batchLookupParams )
		{
			var settings = batchLookupParams.LookupSettings;
			// The searched language follows the lookup direction: the source language for
			// source-term lookups, otherwise the target language.
			string usedLangCode = settings.SourceTermLookup ?
				settings.LangCodePair.SourceLangCode : settings.LangCodePair.TargetLangCode;

			return
				(from tb in infoCollection.GetFilteredProjectTBs(batchLookupParams.LookupSettings.TBIDs, batchLookupParams.LookupSettings.LangCodePair.TargetLangCode, batchLookupParams.IsLookupForQA, usedLangCode)
				select tb).Count();
		}

		/// <summary>
		/// Blocks until every filtered TB is searched. Returns null only if internalLookup does.
		/// </summary>
		public TBHit[] Lookup( SyncTBLookupParams lookupParams )
		{
			// Clears any earlier cancel so this lookup is not stopped at once.
			this.cancelled = false;

			TBHitWithTopics[] hits = internalLookup( lookupParams.Segment, false, lookupParams.LookupSettings, -1, lookupParams.LookupForQA );
			if( hits == null ) return null;

			TBHit[] result = new TBHit[ hits.Length ];
			for( int i = 0; i < hits.Length; i++ )
				result[ i ] = hits[ i ].TBHit;
			return result;
		}

		/// <summary>
		/// Only the latest request is kept. A call before the worker consumes the previous one
		/// overwrites it, and that session ID never gets results.
		/// </summary>
		public void AsyncLookup( Segment segment, bool sourceTermsLookup, int lookupSessionId, LanguagePair languagePair )
		{
			lock( syncRoot )
			{
				this.segmentToLookup = segment;
				this.languagePairForLookup = languagePair;
				this.sourceLangTermsLookup = sourceTermsLookup;
				this.lookupSessionId = lookupSessionId;
				signalDataAvailable();
			}
		}

		public override string ToString()
		{
			return "  " + base.ToString() + ", segmentToLookup: " + ( ( this.segmentToLookup == null ) ? "<null>" : "<set>" ) + ", TBs: " + TBProjectInfo.GetShortDescription( infoCollection );
		}

		/// <summary>
		/// Drops the pending segment and resets the session ID so onProcessData finds nothing to
		/// do.
		/// </summary>
		protected override void onCancel( bool longOperation )
		{
			lock( syncRoot )
			{
				segmentToLookup = null;
				signalDataConsumed();
				this.lookupSessionId = -1;
			}
		}

		protected abstract TBHitWithTopics[] internalLookup( Segment segment, bool isAsync, TBLookupSettings settings, int lookupSessionId, bool lookupForQA );
		public abstract TBHit[] ManualLookup( string term, ManualTBLookupSettings querySettings, Guid[] tbIDs, ref ManualTermbaseLookupStatus status );
		public abstract TBEntry GetEntry( int id, TBProjectInfo projectInfo, SatelliteResourceTypes resourcesToLoad );
		public abstract ITBSatelliteResource GetSatelliteResource( Guid satelliteGuid, TBProjectInfo projectInfo );
		public abstract void AddEntry( TBEntry entry, TBProjectInfo projectInfo );
		public abstract void UpdateEntry( TBEntry entry, TBProjectInfo projectInfo );
		public abstract void DeleteEntry( TBEntry entry, TBProjectInfo tbProjectInfo );
		public abstract void BeginBatchLookup( BatchTBLookupParams batchLookupParams );
		public abstract TBHit[,][] BatchLookup( TBBatchLookupItem[] lookupItems, bool sourceTermLookup );
		public abstract void EndBatchLookup();
	}
}
