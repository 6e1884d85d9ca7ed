/*
 * Implements the termbase handler for termbases opened by GUID through TBFunctions.GetTB, passing
 * entry reads, edits and lookups on to TBOperationsHelper. Batch lookups need the call order
 * BeginBatchLookup, then any number of BatchLookup calls, then EndBatchLookup. The begin step
 * opens one query session per filtered termbase and builds query infos at the same indexes,
 * BatchLookup walks both arrays, and the end step disposes the sessions. Single-segment lookups
 * build a fresh query info per termbase on each call and either push each termbase's hits to
 * onResultReady or collect them. The inherited cancelled flag stops the loops early.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Xml.XPath;
using System.Linq;

using RentaZo.CoreStructures;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.Application;
using RentaZo.Termbase.GUI.BatchLookup;
using RentaZo.Controls.Application.UserSettings;
using Bridarix.Utils;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Termbase
{
	internal class LocalHandler : TBHandler
	{
		/// <summary>
		/// Non-null only between BeginBatchLookup and EndBatchLookup; it holds one open session per
		/// filtered termbase.
		/// </summary>
		IQuerySession[] activeBatchQuerySessions = null;
		/// <summary>
		/// Index tb here describes the same termbase as activeBatchQuerySessions[tb], because both
		/// arrays are built from the same filtered array in the same order.
		/// </summary>
		TBQueryInfo[] queryInfos = null;

		public LocalHandler( bool strictSubLanguageMatching, bool omitHitsWithNoTargetTerm )
			: base( "Local TB handler", strictSubLanguageMatching, omitHitsWithNoTargetTerm )
		{ }

		/// <summary>
		/// An empty user name in the project entry info falls back to the Windows login name.
		/// </summary>
		private string UserName
		{
			get
			{
				if( ProjectTBManager.Instance.EntryInfo.UserName != "" )
					return ProjectTBManager.Instance.EntryInfo.UserName;
				return System.Windows.Forms.SystemInformation.UserName;
			}
		}

		#region TBHandler Members
		public override TBEntry GetEntry( int id, TBProjectInfo projectInfo, SatelliteResourceTypes resourcesToLoad )
		{
			return TBOperationsHelper.GetEntry( TBFunctions.GetTB( projectInfo.Guid ), id, resourcesToLoad, UserName );
		}

		public override ITBSatelliteResource GetSatelliteResource( Guid satelliteGuid, TBProjectInfo projectInfo )
		{
			return TBOperationsHelper.GetSatelliteResource( TBFunctions.GetTB( projectInfo.Guid ), satelliteGuid );
		}

		public override void AddEntry( TBEntry entry, TBProjectInfo projectInfo )
		{
			// Do we have the rights to modify local data?
			if( projectInfo.GlobalInfo.Type == ResourceType.Local )
			{
				// The offline rights check runs before the write, and only for resources of type
				// Local; other types go straight to the write.
				TBOperationsHelper.AssertOfflineRight( projectInfo.GlobalInfo.Directory, AccessRightEx.MakeProjectChange );
			}
			TBOperationsHelper.AddEntry( TBFunctions.GetTB( projectInfo.Guid ), entry, true );
		}

		public override void UpdateEntry( TBEntry entry, TBProjectInfo projectInfo )
		{
			// Do we have the rights to modify local data?
			if( projectInfo.GlobalInfo.Type == ResourceType.Local )
			{
				TBOperationsHelper.AssertOfflineRight( projectInfo.GlobalInfo.Directory, AccessRightEx.MakeProjectChange );
			}
			TBOperationsHelper.UpdateEntry( TBFunctions.GetTB( projectInfo.Guid ), entry, true );
		}

		public override void DeleteEntry( TBEntry entry, TBProjectInfo tbProjectInfo )
		{
			// Do we have the rights to modify local data?
			if( tbProjectInfo.GlobalInfo.Type == ResourceType.Local )
			{
				TBOperationsHelper.AssertOfflineRight( tbProjectInfo.GlobalInfo.Directory, AccessRightEx.MakeProjectChange );
			}
			// The entry's LastModified value is passed along with its ID and the user name, not
			// the whole entry.
			TBOperationsHelper.DeleteEntry( TBFunctions.GetTB( tbProjectInfo.Guid ), entry.ID, UserName, true, entry.LastModified );
		}

		public override void BeginBatchLookup(BatchTBLookupParams batchLookupParams)
		{
			// Stored before anything else because PrepareQueryInfo, called below, reads these
			// parameters.
			this.batchTBLookupParams = batchLookupParams;

			cancelled = false;

			// A second begin without EndBatchLookup in between throws, so sessions from an earlier
			// batch are not replaced without being disposed.
			if (activeBatchQuerySessions != null)
				throw new ApplicationException("BeginBathLookup is called when activeBatchQuerySessions is not null.");

			var settings = batchLookupParams.LookupSettings;

			// For a target-term lookup, termbases are filtered on the target language code instead
			// of the source code.
			string usedLangCode = settings.SourceTermLookup ?
				settings.LangCodePair.SourceLangCode : settings.LangCodePair.TargetLangCode;

			var filteredProjectTBs =
				(from tb in infoCollection.GetFilteredProjectTBs(null, batchLookupParams.LookupSettings.LangCodePair.TargetLangCode, batchLookupParams.IsLookupForQA, usedLangCode)
				select tb).ToArray();

			activeBatchQuerySessions = filteredProjectTBs.Select(pi => TBFunctions.GetTB(pi.Guid).GetQuerySession(true)).ToArray();

			queryInfos = (from tb in filteredProjectTBs
						 select PrepareQueryInfo(tb)).ToArray();
		}

		/// <summary>
		/// Preparation of QueryInfos as separate method will make the code easier to maintain in case of API changes.
		/// </summary>
		private TBQueryInfo PrepareQueryInfo(TBProjectInfo pi)
		{
			TBQueryInfo queryInfo = ProjectTBManager.CreateQueryInfo(pi, ProjectDefaultSettings, EntryInfo, batchTBLookupParams.LookupSettings.LangCodePair);

			queryInfo.SearchSourceLangTerms = batchTBLookupParams.LookupSettings.SourceTermLookup;
			queryInfo.AllowLazyLanguageMatch = !StrictSubLanguageMatching;
			queryInfo.OmitHitsWithNoTargetTerm = OmitHitsWithNoTargetTerm;
			// QA lookups consider only the final version of each segment.
			queryInfo.OnlyConsiderFinalSegmentVersion = batchTBLookupParams.IsLookupForQA;

			return queryInfo;
		}

		/// <summary>
		/// The result is indexed [termbase, item], and each cell holds that item's hits from that
		/// termbase; cells reached after a cancel stay null.
		/// </summary>
		public override TBHit[,][] BatchLookup(TBBatchLookupItem[] lookupItems, bool sourceTermLookup)
		{
			// Processing is reset in the finally block, so it also goes back to false when the
			// session check throws.
			Processing = true;

			TBHit[,][] hits = null;

			try
			{
				hits = new TBHit[CountTBsForBatchLookup(this.batchTBLookupParams), lookupItems.Length][];

				if (activeBatchQuerySessions == null)
					throw new InvalidProgramException("activeBatchQuerySessions is null in BatchLookup. Use the TB handler correctly, be nice and call BeginBatchLookup first.");
				{
					TBQueryInfo queryInfo;
					for (int tb = 0; tb < activeBatchQuerySessions.Length; tb++)
					{
						if( this.cancelled )
							break;
						queryInfo = queryInfos[tb];

						// When sourceTermLookup is false, source and target are swapped, so
						// target-language terms are searched and source terms come back.
						var srcLangName = sourceTermLookup ? queryInfo.SourceLangName : queryInfo.TargetLangName;
						var trgLangName = sourceTermLookup ? queryInfo.TargetLangName : queryInfo.SourceLangName;

						// One parameter object per termbase is reused for every item; only its
						// Segment changes inside the loop.
						var lookupParams = new TBQuerySessionLookupParams(null, srcLangName, trgLangName, queryInfo.FilterCriterion,
							queryInfo.AllowLazyLanguageMatch, queryInfo.OmitHitsWithNoTargetTerm, UserName, queryInfo.OnlyConsiderFinalSegmentVersion);

						for (int i = 0; i < lookupItems.Length; i++)
						{
							lookupParams.Segment = lookupItems[i].Segment;
							hits[tb, i] = TBOperationsHelper.LookupOneItem(activeBatchQuerySessions[tb], lookupParams);
							// A cancel stops the item loop here, and the check at the top of the
							// termbase loop then ends the outer loop.
							if( cancelled )
								break;
						}
					} // for( int tb... )
				}
			}
			finally
			{
				Processing = false;
			}
			return hits;
		}

		public override void EndBatchLookup()
		{
			var qs = activeBatchQuerySessions;
			// The field is cleared before disposing, so a later BeginBatchLookup is accepted;
			// calling this with no active batch just returns.
			activeBatchQuerySessions = null;

			if( qs == null )
				return;

			foreach(var q in qs )
				if (q != null)
					q.TryDispose();
		}

		public override TBHit[] ManualLookup( string term, ManualTBLookupSettings querySettings, Guid[] tbIDs,
			ref ManualTermbaseLookupStatus status )
		{
			ArrayList hits = new ArrayList();
			TBHit[] returnedHits;
			// The filter uses the caller's termbase IDs and target language, with QA off and no
			// lookup language code.
			var filteredProjectTBs = infoCollection.GetFilteredProjectTBs(tbIDs, querySettings.trgLangName, false, null).ToArray();
			foreach( TBProjectInfo tb in filteredProjectTBs )
			{
				try
				{
					returnedHits = TBOperationsHelper.ManualLookup( TBFunctions.GetTB( tb.Guid ), term, querySettings,
						UserName );
					// ProcessedTBs counts only termbases whose lookup did not throw.
					++status.ProcessedTBs;
				}
				catch (Exception e)
				{
					// A failing termbase does not stop the loop; status keeps only the most recent
					// exception.
					status.Exception = e;
					continue;
				}
				if( returnedHits != null )
				{
					ProjectTBManager.UpdateHitsOnClient( returnedHits, tb );
					hits.AddRange( returnedHits );
				}
			}

			return (TBHit[])hits.ToArray( typeof( TBHit ) );
		}
		#endregion

		protected override TBHitWithTopics[] internalLookup( Segment segment, bool isAsync, TBLookupSettings mySettings, int lookupSessionId, bool lookupForQA )
		{
			ArrayList hits = new ArrayList();
			TBHitWithTopics[] returnedHits;

			// With terminology hits disabled, an async lookup reports an empty result for the
			// segment and returns null without querying any termbase.
			if( isAsync && RentaZo.Controls.Application.UserSettings.EditboxOptions.Instance.DisabledHitTypesList.Contains( HitOrderEnumEx.Terminology ) )
			{
				returnedHits = new TBHitWithTopics[ 0 ];
				base.onResultReady( segment, returnedHits, lookupSessionId );
				return null;
			}
			string usedLangCode = mySettings.SourceTermLookup ?
				mySettings.LangCodePair.SourceLangCode : mySettings.LangCodePair.TargetLangCode;

			var filteredProjectTBs =
				(from tb in infoCollection.GetFilteredProjectTBs(mySettings.TBIDs, mySettings.LangCodePair.TargetLangCode, lookupForQA, usedLangCode)
					select tb).ToArray();

			foreach( TBProjectInfo tb in filteredProjectTBs )
			{
				try
				{
					// The cancelled flag is checked before each termbase, so a cancel ends the
					// lookup at the next termbase.
					if( cancelled )
						break;
					TBQueryInfo queryInfo = ProjectTBManager.CreateQueryInfo( tb, ProjectDefaultSettings, EntryInfo, mySettings.LangCodePair );

					queryInfo.SearchSourceLangTerms = mySettings.SourceTermLookup;
					queryInfo.AllowLazyLanguageMatch = !StrictSubLanguageMatching;
					queryInfo.OmitHitsWithNoTargetTerm = OmitHitsWithNoTargetTerm;
					TBLookupParams lookupParams = new TBLookupParams( segment, queryInfo, UserName );

					TBHit[] tbHits = TBOperationsHelper.Lookup( TBFunctions.GetTB( tb.Guid ), lookupParams );

					if( tbHits != null )
					{
						ProjectTBManager.UpdateHitsOnClient( tbHits, tb );
						returnedHits = new TBHitWithTopics[ tbHits.Length ];
						for( int i = 0; i < tbHits.Length; i++ )
							returnedHits[ i ] = new TBHitWithTopics() { TBHit = tbHits[ i ], Topics = null };

						// Async lookups hand each termbase's hits to onResultReady as soon as they
						// arrive and do not collect them. After a cancel, hits go into the
						// collected list instead of being reported.
						if( isAsync && !this.cancelled )
							base.onResultReady( segment, returnedHits, lookupSessionId );
						else
							hits.AddRange( returnedHits );
					}
				}
				catch( ResourceNotFoundException x )
				{
					// Each catch logs the error, reports it through onProcessingError and moves on
					// to the next termbase, so one failing termbase does not end the lookup.
					RentaZoResourceNameException ex = new RentaZoResourceNameException( ExceptionMessageSources.Lookup_LocalResourceDoesNotExist_TB, new string[ ] { tb.GlobalInfo.Name }, x );
					Log.WriteError( "TB lookup error occurred (TB name: " + tb.GlobalInfo.Name + ")", ex );
					onProcessingError( ex );
				}
				catch( TBIdentifiedException x )
				{
					// A Src already set on the exception is kept; only an empty one is filled with
					// the termbase name.
					if( string.IsNullOrEmpty( x.Src ) )
						x.Src = tb.GlobalInfo.Name;
					x.Url = RentaZoResourceManager.Instance.GetString( "Common.Local" );
					Log.WriteError( "TB lookup error occurred (TB name: " + tb.GlobalInfo.Name + ")", x );
					onProcessingError( x );
				}
				catch(TBExclusionException x)
				{
					TBIdentifiedException ex = TBIdentifiedException.CreateFromAll(RentaZoResourceManager.Instance.GetString("Common.Local"), tb.GlobalInfo.Name, RentaZoResourceManager.Instance.GetString("Termbase.ErrorLookupExclusion"), x);
					Log.WriteError("TB lookup error occurred (TB name: " + tb.GlobalInfo.Name + ")", ex);
					onProcessingError(ex);
				}
				catch( Exception x )
				{
					TBIdentifiedException ex = TBIdentifiedException.CreateFromAll( RentaZoResourceManager.Instance.GetString( "Common.Local" ), tb.GlobalInfo.Name, RentaZoResourceManager.Instance.GetString( "Termbase.ErrorLookup" ), x );
					Log.WriteError( "TB lookup error occurred (TB name: " + tb.GlobalInfo.Name + ")", ex );
					onProcessingError( ex );
				}
			}

			// For sync calls this holds the hits of every termbase that answered; for async calls
			// it holds only hits gathered after a cancel.
			return (TBHitWithTopics[])hits.ToArray( typeof( TBHitWithTopics ) );
		}
	}
}
