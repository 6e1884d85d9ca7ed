/*
 * RemoteHandler is a TBHandler that sends termbase entry edits and lookups to a server manager it
 * gets for its url in onStart and drops in onStop, so every call in between needs serverManager to
 * be set. Entry operations pass the termbase Guid taken from each project info's GlobalInfo. Batch
 * lookup runs as a session: BeginBatchLookup stores the parameters and opens a server session,
 * BatchLookup uses its id, and EndBatchLookup closes it; servers older than the batch minimum
 * version get one Lookup per segment instead. Lookups build one server info per filtered termbase
 * from infoCollection, then map each result row back to its client project info by the stored
 * index.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Security;
using System.Text;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using GlobalInfo = RentaZo.Common.ResFx.GlobalInfo;
using RentaZo.Activator.Common;

using RentaZo.Security;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server;
using RentaZo.Termbase.GUI;
using RentaZo.Termbase.GUI.BatchLookup;
using RentaZo.Termbase.GUI.LookupParams;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Termbase
{
	class RemoteHandler : TBHandler
	{
		/// <summary>
		/// Null until onStart and again after onStop; every remote call below dereferences it.
		/// </summary>
		private IServerTermbaseManager serverManager;
		private readonly string url;
		/// <summary>
		/// Id of the open server batch session, set by a successful BeginBatchLookup and cleared by
		/// EndBatchLookup; while it is set, a second BeginBatchLookup throws.
		/// </summary>
		private Guid? currentSessionId;

		public string Url
		{
			get { return url; }
		}

		public RemoteHandler(string url, bool strictSubLanguageMatching, bool omitHitsWithNoTargetTerm)
		: base("TB handler (" + url + ")", strictSubLanguageMatching, omitHitsWithNoTargetTerm)
		{
			this.url = url;
		}

		public override TBEntry GetEntry(int id, TBProjectInfo projectInfo, SatelliteResourceTypes resourcesToLoad)
		{
			return serverManager.GetEntry(( (GlobalInfo)projectInfo.GlobalInfo ).Guid, new GetEntryParams(id, resourcesToLoad, Guid.Empty, false, false));
		}

		public override ITBSatelliteResource GetSatelliteResource(Guid satelliteGuid, TBProjectInfo projectInfo)
		{
			return serverManager.GetSatelliteResource(( (GlobalInfo)projectInfo.GlobalInfo ).Guid, new GetSatelliteResourceParams(satelliteGuid));
		}

		public override void AddEntry(TBEntry entry, TBProjectInfo projectInfo)
		{
			serverManager.AddEntry(( (GlobalInfo)projectInfo.GlobalInfo ).Guid, entry, Guid.Empty);
		}

		public override void UpdateEntry(TBEntry entry, TBProjectInfo projectInfo)
		{
			// The image is stripped from the sent copy only when it is loaded and has a non-empty
			// ID; otherwise the entry is sent as it is.
			if (entry.Image != null && entry.Image.IsLoaded && entry.Image.ID != Guid.Empty) {
				// Clone, so unloading the image doesn't mess with the actual object.
				entry = entry.Clone();
				entry.Image.UnloadResource();
			}

			// The registration refresh runs before the update; only access-denied is swallowed, so
			// any other exception from it stops the update.
			try {
				ProjectTBManager.Instance.UpdateRemoteRegistrations( new Guid[] { ( (GlobalInfo)projectInfo.GlobalInfo ).Guid }, false, false );
			} catch (SecurityAccessDeniedException) {
				// The update is not that critical, so omit it if you don't have permission.
			}
			serverManager.UpdateEntry(((GlobalInfo)projectInfo.GlobalInfo).Guid, entry, Guid.Empty);
		}

		public override void DeleteEntry(TBEntry entry, TBProjectInfo tbProjectInfo)
		{
			serverManager.DeleteEntry(( (GlobalInfo)tbProjectInfo.GlobalInfo ).Guid, entry, Guid.Empty);
		}

		public override void BeginBatchLookup(BatchTBLookupParams batchLookupParams)
		{
			// The parameters are stored before the version test because BatchLookup's old-server
			// fallback reads them even though no session is opened.
			this.batchTBLookupParams = batchLookupParams;
			if (!ClientSessionManager.Instance.IsServerVersionMinimum( ServerMinVersions.BatchTBLookup, this.Url )) {
				return;
			}
			// This check comes after the version test, so on old servers a repeated begin never
			// throws.
			if (this.currentSessionId.HasValue) {
				throw new InvalidOperationException( "There is another batch session in progress." );
			}

			this.cancelled = false;
			LookupServerInfo[] serverInfos = prepareLookupServerInfos( batchLookupParams.LookupSettings, batchLookupParams.IsLookupForQA );

			// If no termbase passes the filter, no session opens and currentSessionId stays null,
			// so a later BatchLookup on a new enough server throws.
			if (serverInfos.Length == 0) {
				return;
			}

			this.currentSessionId = this.serverManager.BeginBatchLookup( new BeginBatchLookupRequest( serverInfos ) {
				LookupReason = batchLookupParams.Reason
			} );
		}


		/// <summary>
		/// The result is indexed [termbase, segment], and each cell holds the hits for that pair.
		/// </summary>
		public override TBHit[,][] BatchLookup(TBBatchLookupItem[] lookupItems, bool sourceTermLookup)
		{
			RentaZoVersion serverVersion = ClientSessionManager.Instance.GetServerVersion( this.Url );

			// Old-server fallback with a single row: three items give TBHit[1,3][], each cell from
			// its own Lookup; the sourceTermLookup flag is written into the stored settings and
			// stays there afterwards.
			if (!serverVersion.IsVersionMinimum( ServerMinVersions.BatchTBLookup )) {
				TBHit[,][] results1 = new TBHit[1,lookupItems.Length][];

				for( int i = 0; i < lookupItems.Length; ++i ) {
					this.batchTBLookupParams.LookupSettings.SourceTermLookup = sourceTermLookup;

					results1[0, i] = this.Lookup( new SyncTBLookupParams( lookupItems[i].Segment.GetFinalSegmentMarkupOrNull(), this.batchTBLookupParams.LookupSettings, this.batchTBLookupParams.IsLookupForQA ) );
				}

				return results1;
			}

			if (!currentSessionId.HasValue) {
				throw new InvalidOperationException( "There is no batch session in progress." );
			}

			// Processing is true during the server call so onCancel can forward a long-operation
			// cancel, and the finally block clears it even when the call throws.
			this.Processing = true;

			try {
				using (RemotingInvocationContext remotingInvocationContext = new RemotingInvocationContext( RemotingInvocationContext.TimeOutEnum.Long )) {
					BatchLookupRequest request = new BatchLookupRequest() {
						Segments = ( from li in lookupItems
									 select li.Segment ).ToArray(),

						SourceTermLookup = sourceTermLookup
					};
					TBBatchLookupResults results = serverManager.BatchLookup( this.currentSessionId.Value, request );
					// A null reply from the server gives null to the caller, not an empty array.
					if (results == null) {
						return null;
					}

					// The rows follow the server's hit count: two termbases and four segments give
					// a [2,4] array.
					TBHit[,][] resultArray = new TBHit[results.Hits.Length, lookupItems.Length][];

					for (int tbIndex = 0; tbIndex < results.Hits.Length; ++tbIndex) {
						for (int segIndex = 0; segIndex < lookupItems.Length; ++segIndex) {
							resultArray[tbIndex, segIndex] = results.Hits[tbIndex][segIndex];

							foreach (TBHit tbhit in resultArray[tbIndex, segIndex]) {
								// Each hit's position is corrected against the client's own
								// segment for that index, taking the server version into account.
								TBHitPositionAdapter.CorrectPositionInClient( tbhit, lookupItems[segIndex].Segment, serverVersion );
							}

						}
					}
					return resultArray;
				}
			} finally {
				this.Processing = false;
			}
		}


		public override void EndBatchLookup()
		{
			// This mirrors BeginBatchLookup, where old servers never opened a session.
			if (!ClientSessionManager.Instance.IsServerVersionMinimum( ServerMinVersions.BatchTBLookup, this.Url )) {
				return;
			}
			if (!currentSessionId.HasValue) {
				return;
			}

			this.serverManager.EndBatchLookup( this.currentSessionId.Value );
			// The id is cleared only after the server call returns, which lets the next
			// BeginBatchLookup open a new session.
			this.currentSessionId = null;
		}



		/// <summary>
		/// Errors are reported through status instead of being thrown; null means that no termbase
		/// matched or that no results came back.
		/// </summary>
		public override TBHit[] ManualLookup(string term, ManualTBLookupSettings querySettings, Guid[] tbIDs, ref ManualTermbaseLookupStatus status)
		{
			TBHit[] resultArray;

			ManualLookupServerInfo[] serverInfos = prepareManualLookupServerInfos( querySettings, tbIDs );

			if (serverInfos == null || serverInfos.Length == 0) {
				return null;
			}

			TBHit[][] results = null;
			try {
				// Any exception is stored in status and leaves results null, so the check below
				// then replaces status.Exception with the NullReferenceException.
				LookupResult lookupResult = this.serverManager.ManualLookup( new ManualLookupParams( serverInfos, term ) );
				results = lookupResult.Hits;
			} catch (Exception ex) {
				status.Exception = ex;
			}
			if (results == null) {
				status.Exception = new NullReferenceException( "No results found at all." );
				return null;
			}

			status.ProcessedTBs += results.Length;
			// A count mismatch is only recorded, and the hits are still returned.
			if (results.Length != serverInfos.Length) {
				status.Exception = new InvalidOperationException( "No lookup result for each requested TB." );
			}
			int allHitsCount = 0;
			// Null rows are skipped both in the count and in the flattening; each row goes back to
			// its client project info through IndexInProjectInfoCollectionOnClient.
			for (int r = 0; r < results.Length; r++) {
				if (results[r] != null) {
					// ReSharper disable AssignNullToNotNullAttribute
					allHitsCount += results[r].Length;
					// ReSharper restore AssignNullToNotNullAttribute
					ProjectTBManager.UpdateHitsOnClient( results[r], this.infoCollection[serverInfos[r].IndexInProjectInfoCollectionOnClient] );
				}
			}
			// Hits are flattened in row order: rows of 2, null and 3 hits give 5 hits, with the
			// third row's hits at indexes 2 to 4.
			resultArray = new TBHit[allHitsCount];
			int currentTargetIndex = 0;
			foreach (TBHit[] resHits in results) {
				if (resHits != null) {
					// ReSharper disable AssignNullToNotNullAttribute
					resHits.CopyTo( resultArray, currentTargetIndex );
					currentTargetIndex += resHits.Length;
					// ReSharper restore AssignNullToNotNullAttribute
				}
			}
			if (allHitsCount != currentTargetIndex) {
				status.Exception = new InvalidOperationException( "Lookup result count mismatch." );
			}
			return resultArray;
		}



		/// <summary>
		/// Returns the hits directly; async calls also deliver them through onResultReady unless
		/// cancelled, and the disabled-hit-type path returns null.
		/// </summary>
		protected override TBHitWithTopics[] internalLookup(Segment segment, bool isAsync, TBLookupSettings setting, int lookupSessionId, bool lookupForQA)
		{
			TBHitWithTopics[] resultArray;
			LookupServerInfo[] serverInfos = prepareLookupServerInfos( setting, lookupForQA );

			// When the SubTermbaseRule hit type is disabled, async lookups report an empty result
			// at once and never call the server.
			if (isAsync && EditboxOptions.Instance.DisabledHitTypesList.Contains( HitOrderEnumEx.SubTermbaseRule )) {
				resultArray = new TBHitWithTopics[0];

				onResultReady( segment, resultArray, lookupSessionId );
				return null;
			}

			try {
				// ReSharper disable ExpressionIsAlwaysNull
				// ReSharper disable RedundantAssignment
				RentaZoVersion serverVersion = ClientSessionManager.Instance.GetServerVersion( url );

				TBHit[][] results = null;
				TBTopic[][][] topics = null;

				LookupResult lookupResult = serverManager.Lookup( new LookupParams( serverInfos, segment, setting.ExcludeTopics ) );
				results = lookupResult.Hits;
				topics = lookupResult.Topics;
				// ReSharper restore ExpressionIsAlwaysNull
				// ReSharper restore RedundantAssignment

				if (lookupResult.Exceptions != null) {
					// Each server-side exception is reported through onProcessingError, and
					// not-registered termbases get a user-facing message wrapped around them.
					foreach (Exception exception in lookupResult.Exceptions) {
						if (exception is TBNotRegisteredOnServerException) {
							onProcessingError( new UserException( ExceptionMessageSources.All, "Lookup.RemoteResourceDoesNotExist.TB", exception ) );
						} else {
							onProcessingError( exception );
						}
					}
				} else {
					// All was OK; display all of the warning and skipped messages we have ever incurred during opening the TBs.
					ProjectWarnings.ProjectOpeningWarnings.ShowAllMessages();
				}

				// With no server infos the rows are empty, whatever the server sent.
				if (serverInfos.Length == 0) {
					results = new TBHit[0][];
				}

				if (results == null) {
					return null;
				}
				// This exception is caught below and rethrown wrapped as a TBIdentifiedException
				// for this url.
				if (results.Length != serverInfos.Length) {
					throw new ApplicationException( "The server manager did not return a lookup result for each requested TB. (AsyncLookupHandler_RemoteServer.Lookup)" );
				}
				int allHitCount = 0;
				// Unlike ManualLookup, this loop expects every row to be non-null.
				for (int i = 0; i < results.Length; ++i) {
					// ReSharper disable AssignNullToNotNullAttribute
					allHitCount += results[i].Length;
					// ReSharper restore AssignNullToNotNullAttribute
					ProjectTBManager.UpdateHitsOnClient( results[i], this.infoCollection[serverInfos[i].IndexInProjectInfoCollectionOnClient] );
					foreach (var tbhit in results[i]) {
						TBHitPositionAdapter.CorrectPositionInClient( tbhit, segment, serverVersion );
					}
				}

				resultArray = new TBHitWithTopics[allHitCount];
				int currentTargetIndex = 0;
				for (int i = 0; i < results.Length; ++i) {
					TBHit[] currentHits = results[i];
					// Topics run parallel to the hits, so topics[i][j] belongs to results[i][j];
					// when the server sends no topics, each hit gets null.
					TBTopic[][] currentTopics = topics != null ? topics[i] : null;
					var itemHits = new TBHitWithTopics[currentHits.Length];
					for (int j = 0; j < currentHits.Length; ++j) {
						itemHits[j] = new TBHitWithTopics {
							TBHit = currentHits[j],
							// ReSharper disable once ConditionIsAlwaysTrueOrFalse
							Topics = currentTopics != null ? currentTopics[j] : null,
						};
					}
					itemHits.CopyTo( resultArray, currentTargetIndex );
					currentTargetIndex += currentHits.Length;
				}


				if (allHitCount != currentTargetIndex) {
					throw new ApplicationException( "allHitCount != currentTargetIndex. ((AsyncLookupHandler_RemoteServer.Lookup))" );
				}
				// Cancellation stops only the callback; the array is still returned.
				if (isAsync && !this.cancelled) {
					onResultReady( segment, resultArray, lookupSessionId );
				}
			} catch (Exception e) {
				// InvalidSessionException (from openSession) will contain one or two levels of wrapping exceptions: 
				// first LocalRemoteInvoker wraps it in an InvocationFailedException, then, if the call is asynchronous, LocalRemoteInvoker.GetResponse also does so.
				if (e is InvalidSessionException || e.InnerException is InvalidSessionException) {
					ClientSessionManager.Instance.InvalidateClientSession( url );
				}

				// An exception that is already identified keeps its type and gets this handler's
				// url.
				var ide = e as TBIdentifiedException;
				if (ide != null) {
					ide.Url = Url;
					throw;
				}
				// Exclusion errors are labelled local, not with the server url.
				if (e is TBExclusionException) {
					throw TBIdentifiedException.CreateFromAll( RentaZoResourceManager.Instance.GetString( "Common.Local" ), "", RentaZoResourceManager.Instance.GetString( "Termbase.ErrorLookupExclusion" ), e );
				}
				throw TBIdentifiedException.CreateFromAll( this.Url, string.Empty, RentaZoResourceManager.Instance.GetString( "Termbase.ErrorLookup" ), e );
			}

			return resultArray;
		}

		protected override void onStart()
		{
			serverManager = RemotingObjectFactory.GetServerTermbaseManager( url );
		}

		protected override void onStop()
		{
			serverManager = null;
		}


		/// <summary>
		/// Base cancellation runs first; the server is asked to cancel only during a long operation
		/// while a call is in progress.
		/// </summary>
		protected override void onCancel(bool longOperation)
		{
			base.onCancel(longOperation);
			if (IsProcessing() && longOperation) {
				serverManager.CancelOperation();
			}
		}


		private LookupServerInfo[] prepareLookupServerInfos(TBLookupSettings mySettings, bool lookupForQA)
		{
			// The searched text's language is the source language for source-term lookups and the
			// target language otherwise; the filter also takes the target language separately.
			string textLangCode = mySettings.SourceTermLookup ? mySettings.LangCodePair.SourceLangCode : mySettings.LangCodePair.TargetLangCode;

			var infos = new List<LookupServerInfo>();
			var filteredInfos = new List<TBProjectInfo>(infoCollection.GetFilteredProjectTBs(mySettings.TBIDs, mySettings.LangCodePair.TargetLangCode, lookupForQA, textLangCode));
			foreach (TBProjectInfo projectInfo in filteredInfos) {
				var info = new LookupServerInfo();
				info.QueryInfo = ProjectTBManager.CreateQueryInfo( projectInfo, ProjectDefaultSettings, EntryInfo, mySettings.LangCodePair );
				info.QueryInfo.SearchSourceLangTerms = mySettings.SourceTermLookup;
				info.QueryInfo.AllowLazyLanguageMatch = !StrictSubLanguageMatching;
				info.QueryInfo.OmitHitsWithNoTargetTerm = OmitHitsWithNoTargetTerm;
				info.QueryInfo.OnlyConsiderFinalSegmentVersion = lookupForQA;
				info.Guid = ( (GlobalInfo)projectInfo.GlobalInfo ).Guid;
				// This position in infoCollection is what lets each result row be matched back to
				// its client project info.
				info.IndexInProjectInfoCollectionOnClient = Array.IndexOf( infoCollection, projectInfo );
				infos.Add( info );
			}
			return infos.ToArray();
		}

		private ManualLookupServerInfo[] prepareManualLookupServerInfos(ManualTBLookupSettings ls, Guid[] tbIDs)
		{
			var infos = new List<ManualLookupServerInfo>();
			foreach (TBProjectInfo projectInfo in infoCollection.GetFilteredProjectTBs(tbIDs, ls.trgLangName, false, null)) {
				var info = new ManualLookupServerInfo();
				// Each termbase gets its own settings object from Clone, carrying that termbase's
				// FilterGuid.
				info.querySettings = ls.Clone();
				info.querySettings.FilterGuid = projectInfo.FilterGuid;
				info.IndexInProjectInfoCollectionOnClient = Array.IndexOf( infoCollection, projectInfo );
				info.Guid = ( (GlobalInfo)projectInfo.GlobalInfo ).Guid;
				infos.Add( info );
			}
			return infos.ToArray();
		}
	}
}
