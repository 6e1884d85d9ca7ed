using TBEntryEx = RentaZo.Termbase.Common.TBEntry;
using TBHitEx = RentaZo.Termbase.Common.TBHit;
using Segment = RentaZo.CoreStructures.Segment;
using RentaZo.Languages;
using TBExclusionException = RentaZo.TBEngineWrapper.TBExclusionException;
using MessageBoxEx = RentaZo.Security.Client.MessageBoxExForClientSessionManager;
using ActiveObjectBase = RentaZo.TranslationEnvironment.AsyncLookupHandlerBase;
using TBCompositException = RentaZo.Common.Application.TBIdentifiedException;
using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using Belikov.GenuineChannels.Security;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Security;
using RentaZo.Activator.Common;
using RentaZo.Termbase.Common;
using RentaZo.TBEngineWrapper;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.TBInterfaces;

namespace RentaZo.Termbase.Legacy
{
	/// <summary>
	/// Base class of the termbase lookup handlers.
	/// </summary>
	public abstract class TBHandler : ActiveObjectBase
	{
		Segment	segmentToLookup = null;
		LanguagePair languagePairForLookup;
		int		lookupSessionId = -1;
		public TBSettings		ProjectDefaultSettings;
		public TBEntryInfo		EntryInfo;
		bool sourceLangTermsLookup = true;
		protected TBProjectInfo[] infoCollection = null;

		/// <summary>
		/// The server version from which the interface of the TB lookup was changed.
		/// </summary>
		protected readonly RentaZoVersion	serverTBLookupInterfaceChangeVersion = new RentaZoVersion(2,2,14);

		/// <summary>
		/// Returns all enabled and ready TBs.
		/// </summary>
		public TBProjectInfo[] InfoCollection { get { return infoCollection; } }

		/// <summary>
		/// Sets the collection of projects to ask for a lookup.
		/// </summary>
		/// <param name="values">The projects to ask.</param>
		public void SetProjectInfos(TBProjectInfo[] values)
		{
			infoCollection = values;
		}

		/// <summary>
		/// Initializes a new instance of the TBHandler class.
		/// </summary>
		/// <param name="logForSource">The text used for distinghuishing log rows.</param>
		public TBHandler(string logForSource) : base(logForSource)
		{
		}

		protected override void onProcessData(out int lsi)
		{
			Segment segm;
			int sessionId;
			lock (syncRoot)
			{
				// cancelled flag must be off for processing new lookup
				// however if one cancel was called for previous lookup
				// flag shouldn't set off
				if(segmentToLookup != null && cancelled)
				{
					cancelled = false;
				}
				sessionId = lookupSessionId;
				lsi = sessionId;
				segm = segmentToLookup;  
				segmentToLookup = null;
				lookupSessionId = -1;
				this.signalDataConsumed();
			}
			if (segm == null) return;
			internalLookup(segm, true, new TBLookupSettings(languagePairForLookup.ToLangCodePair(), sourceLangTermsLookup), sessionId);
		}

		/// <summary>
		/// Returns the results of the lookup.
		/// </summary>
		/// <param name="segment">Translation unit for lookup.</param>
		/// <param name="settings">TB lookup settings</param>
		public TBHitEx[] Lookup(Segment segment, TBLookupSettings settings)
		{
			cancelled = false;
			return internalLookup(segment, false, settings, -1);
		}

		public void AsyncLookup(Segment segment, bool sourceTermsLookup, int lookupSessionId, LanguagePair languagePair)
		{
			lock (syncRoot)
			{
				segmentToLookup = segment;
				languagePairForLookup = languagePair;
				sourceLangTermsLookup = sourceTermsLookup;
				this.lookupSessionId = lookupSessionId;
				this.signalDataAvailable();
			}
		}

		/// <summary>
		/// Returns the status of the object.
		/// </summary>
		public override string ToString()
		{
			return "  " + base.ToString()+ ", segmentToLookup: " + (segmentToLookup != null ? "<set>" : "<null>") + 
				", TBs: " + TBProjectInfo.GetShortDescription(infoCollection);
		}

		/// <summary>
		/// Drops the pending lookup request.
		/// </summary>
		/// <param name="longOperation">True if the method is called only for lookup termination.
		/// False if the handler object shall be terminated.</param>
		protected override void onCancel(bool longOperation)
		{
			lock (syncRoot)
			{
				segmentToLookup = null;
				this.signalDataConsumed();
				lookupSessionId = -1;
			}
		}

		/// <summary>
		/// Returns a database entry based on its ID.
		/// </summary>
		/// <param name="id">The ID of the requested entry.</param>
		/// <param name="info">The TB project the entry belongs to.</param>
		/// <param name="resourcesToLoad">Determines which resources (images, sounds) in the entry
		/// have to be loaded to the memory.</param>
		/// <returns>The database entry.</returns>
		public abstract TBEntryEx GetEntry(int id, TBProjectInfo info, SatelliteResourceTypes resourcesToLoad);

		/// <summary>
		/// Returns a satellite resource from the given termbase.
		/// </summary>
		/// <param name="satelliteGuid">Identifier for the satellite resource.</param>
		/// <param name="info">Info describing the termbase.</param>
		/// <returns>The satellite resource if it was found in the termbase.</returns>
		public abstract ITBSatelliteResource GetSatelliteResource(Guid satelliteGuid, TBProjectInfo info);

		/// <summary>
		/// Adds a new entry to the termbase.
		/// </summary>
		/// <param name="entry">The entry to be added.</param>
		/// <param name="projectInfo">Info object representing the termbase.</param>
		public abstract void AddEntry(TBEntryEx entry, TBProjectInfo projectInfo);

		/// <summary>
		/// Modifies an existing entry in the termbase.
		/// </summary>
		/// <param name="entry">The entry to be modified.</param>
		/// <param name="info">Info object representing the termbase.</param>
		public abstract void UpdateEntry(TBEntryEx entry, TBProjectInfo info);

		/// <summary>
		/// Performs manual termbase lookup.
		/// </summary>
		/// <param name="term">The term to look up.</param>
		/// <param name="querySettings">Language settings.</param>
		/// <param name="tbid">Determines which TB to query.</param>
		/// <param name="st">Status whether lookup process irregularly terminated.</param>
		public abstract TBHitEx[] ManualLookup(string term, ManualTBLookupSettings querySettings, Guid tbid, ref ManualTBLookupStatus st);

		/// <summary>
		/// Do internal lookup. if async is false, could do_sync inside internal_lookup
		/// </summary>
		protected abstract TBHitEx[] internalLookup(Segment segment, bool async, TBLookupSettings settings, int lookupSessionId);
	}

	//-----------------------------------------------------------------------------

	/// <summary>
	/// A lookup handler which uses a local TB.
	/// </summary>
	internal class LocalHandler : TBHandler
	{
		/// <summary>
		/// Initializes a new instance of the LocalHandler class.
		/// </summary>
		public LocalHandler() : base("Local TB handler")
		{
		}

		/// <summary>
		/// Returns a database entry based on its ID.
		/// </summary>
		public override TBEntryEx GetEntry(int key, TBProjectInfo projectInfo, SatelliteResourceTypes resourcesToLoad)
		{
			if (projectInfo.DataObject == null)
				throw new InvalidOperationException("Can not locate TB entry if the TB is not loaded.");
			return projectInfo.DataObject.GetEntry(key, resourcesToLoad, TermbaseManager.Instance.EntryInfo.UserName);
		}

		/// <summary>
		/// Returns a satellite resource from the given termbase.
		/// </summary>
		public override ITBSatelliteResource GetSatelliteResource(Guid satelliteGuid, TBProjectInfo projectInfo)
		{
			if (projectInfo.DataObject == null)
				throw new InvalidOperationException("Can not locate TB entry if the TB is not loaded.");
			return projectInfo.DataObject.GetSatelliteResource(satelliteGuid);
		}

		/// <summary>
		/// Adds a new entry to the termbase.
		/// </summary>
		public override void AddEntry(TBEntryEx entry, TBProjectInfo projectInfo)
		{
			if (projectInfo.DataObject == null)
				throw new InvalidOperationException("Can not add a new TB entry if the TB is not loaded.");
			if (projectInfo.GlobalInfo.Type == ResourceType.Offline)
				LocalTB.AssertOfflineRight(projectInfo.GlobalInfo.Directory, AccessRightEx.MakeProjectChange);
			projectInfo.DataObject.AddEntry(entry, true);
		}

		/// <summary>
		/// Modifies an existing entry in the termbase.
		/// </summary>
		public override void UpdateEntry(TBEntryEx entry, TBProjectInfo projectInfo)
		{
			if (projectInfo.DataObject == null)
				throw new InvalidOperationException("Can not update a TB entry if the TB is not loaded.");
			if (projectInfo.GlobalInfo.Type == ResourceType.Offline)
				LocalTB.AssertOfflineRight(projectInfo.GlobalInfo.Directory, AccessRightEx.MakeProjectChange);
			projectInfo.DataObject.UpdateEntry(entry, true);
		}


		/// <summary>
		/// Performs manual lookup in the local termbases.
		/// </summary>
		public override TBHitEx[] ManualLookup(string term, ManualTBLookupSettings querySettings, Guid tbid, ref ManualTBLookupStatus st)
		{
			ArrayList resultList = new ArrayList();
			TBHitEx[]	res;
			TBProjectInfo	tbinfo = null;

			foreach (TBProjectInfo tbProjectInfo in this.infoCollection)
			{
				if (tbid == Guid.Empty || tbid == tbProjectInfo.Guid)
				{
					tbinfo = tbProjectInfo;
					if (tbinfo.PartOfProject())
					{
						if(tbProjectInfo.DataObject == null)
						{
							st.errorOccured = true;
						}
						else
						{
							try
							{
								string userName = (TermbaseManager.Instance.EntryInfo.UserName != "" ? TermbaseManager.Instance.EntryInfo.UserName : SystemInformation.UserName);
								res = tbProjectInfo.DataObject.ManualLookup(term, querySettings, userName);
								st.processedTBs++;
							}
							catch
							{
								st.errorOccured = true;
								continue;
							}
							if(res != null)
							{
								ProjectTBManager.UpdateHitsOnClient(res, tbProjectInfo);
								resultList.AddRange(res);
							}
						}
					}
				}
			}
			return (TBHitEx[])resultList.ToArray(typeof(TBHitEx));
		}


		/// <summary>
		/// Do internal lookup. if async is false, could do_sync inside internal_lookup
		/// </summary>
		protected override TBHitEx[] internalLookup(Segment segment, bool async, TBLookupSettings mySettings, int lookupSessionId)
		{
			ArrayList resultList = new ArrayList();
			TBHitEx[]	res;
			TBProjectInfo	tbinfo = null;
			TBQueryInfo queryInfo;

			try
			{
				foreach (TBProjectInfo tbProjectInfo in this.infoCollection)
				{
					if (cancelled) break;
					tbinfo = tbProjectInfo;
					if (mySettings.TBid() == Guid.Empty && tbinfo.PartOfProject() && tbinfo.GlobalInfo.ContainsLazyLanguage(LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(mySettings.LangCodePair.SourceLangCode)) &&
						tbinfo.GlobalInfo.ContainsLazyLanguage(LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(mySettings.LangCodePair.TargetLangCode)))
					{
						if (tbProjectInfo.DataObject == null)
						{
							throw new TBNotLoadedException("The TB is not loaded.");
						}

						queryInfo = ProjectTBManager.CreateQueryInfo(tbProjectInfo, this.ProjectDefaultSettings, this.EntryInfo, mySettings.LangCodePair);
						queryInfo.SearchSourceLangTerms = mySettings.SourceTermLookup;
						string userName = (TermbaseManager.Instance.EntryInfo.UserName != "" ? TermbaseManager.Instance.EntryInfo.UserName : SystemInformation.UserName);
						res = tbProjectInfo.DataObject.Lookup(segment, queryInfo, userName);

						// We return always empty results too. It is needed to know which project didn't return results.
						if(res != null)
						{
							ProjectTBManager.UpdateHitsOnClient(res, tbProjectInfo);
							if(async  && !cancelled)
							{
								this.onResultReady(segment, (TBHitEx[])res, lookupSessionId);
							}
							else
								resultList.AddRange(res);
						}
					}
				}
			}

			catch(Exception ex)
			{
				TBCompositException tex = ex as TBCompositException;
				if(tex != null)
				{
					if(tbinfo != null)
						tex.Src = tbinfo.GlobalInfo.Name;
					tex.Url = RentaZoResourceManager.Instance.GetString("Common.Local");
					throw ex;
				}
				
				if (ex is TBExclusionException)
				{
					throw TBCompositException.CreateFromAll(RentaZoResourceManager.Instance.GetString("Common.Local"), 
													tbinfo != null ? tbinfo.GlobalInfo.Name : null,
													RentaZoResourceManager.Instance.GetString("Termbase.ErrorLookupExclusion"),
													ex);
				}
				throw TBCompositException.CreateFromAll(RentaZoResourceManager.Instance.GetString("Common.Local"), 
					tbinfo != null ? tbinfo.GlobalInfo.Name : null,
					RentaZoResourceManager.Instance.GetString("Termbase.ErrorLookup"),
					ex);
			}
			return (TBHitEx[])resultList.ToArray(typeof(TBHitEx));
		}

		/// <summary>
		/// Cancel the lookup.
		/// </summary>
		/// <param name="longOperation">True if the method is called only for lookup termination.
		/// False if the handler object shall be terminated.</param>
		protected override void onCancel(bool longOperation)
		{
			base.onCancel(longOperation);
		}
	}

	//-----------------------------------------------------------------------------

	/// <summary>
	/// A lookup handler which uses a remote TBManager server.
	/// </summary>
	internal class RemoteHandler : TBHandler
	{
		const string serverObjectName = "ServerTermbaseManager";

		string		url;
		IServerTermbaseManager	serverManager = null;

		/// <summary>
		/// Gets the URL of the remote manager server.
		/// </summary>
		public string Url
		{
			get { return this.url; }
		}

		/// <summary>
		/// Initializes a new instance of the RemoteHandler class.
		/// </summary>
		public RemoteHandler(string url) : base("TB handler (" + url + ")")
		{
			this.url = url;
		}

		/// <summary>
		/// Returns a database entry based on its ID.
		/// </summary>
		public override TBEntryEx GetEntry(int id, TBProjectInfo projectInfo, SatelliteResourceTypes resourcesToLoad) 
		{
			return serverManager.GetEntryEx(id, projectInfo.GlobalInfo.Guid, resourcesToLoad);
		}

		/// <summary>
		/// Returns a satellite resource from the given termbase.
		/// </summary>
		public override ITBSatelliteResource GetSatelliteResource(Guid satelliteGuid, TBProjectInfo projectInfo)
		{
			return serverManager.GetSatelliteResource(satelliteGuid, projectInfo.GlobalInfo.Guid);
		}

		/// <summary>
		/// Adds a new entry to the termbase.
		/// </summary>
		public override void AddEntry(TBEntryEx entry, TBProjectInfo projectInfo)
		{
			RentaZoVersion neededVersion = new RentaZoVersion(3,0,0);
			if (!ClientSessionManager.Instance.IsServerVersionMinimum(neededVersion, this.url))
			{
				string serverNoLongerSupportedCaption	= RentaZoResourceManager.Instance.GetString("Termbase.Incompatibility.Caption");
				string serverNoLongerSupported			= RentaZoResourceManager.Instance.GetString("Termbase.Incompatibility.ServerNoLongerSupported");
				MessageBoxEx.ShowInvokeMainForm(serverNoLongerSupported, serverNoLongerSupportedCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}		
			serverManager.AddEntryEx(entry, projectInfo.GlobalInfo.Guid);
		}

		/// <summary>
		/// Modifies an existing entry in the termbase.
		/// </summary>
		public override void UpdateEntry(TBEntryEx entry, TBProjectInfo projectInfo)
		{
			if(entry.Image != null && entry.Image.IsLoaded && entry.Image.ID != Guid.Empty)
			{
				entry = entry.Clone();
				entry.Image.UnloadResource();
			}

			TermbaseManager.Instance.UpdateRemoteRegistrations(new Guid[] { projectInfo.GlobalInfo.Guid } , false, false);
			serverManager.UpdateEntryEx(entry, projectInfo.GlobalInfo.Guid);
		}

		/// <summary>
		/// Performance manual lookup on tbid termbase
		/// </summary>
		/// <param name="term">Term which will be looked up on server</param>
		/// <param name="querySettings">Manual TB lookup settings which will be used</param>
		/// <param name="tbid">TB id on server</param>
		/// <param name="st">Status of manual lookup</param>
		/// <returns>Hits received form server</returns>
		public override TBHitEx[] ManualLookup(string term, ManualTBLookupSettings querySettings, Guid tbid, ref ManualTBLookupStatus st)
		{
			// never used
			LanguagePair lp = new LanguagePair(querySettings.srcLangName, querySettings.trgLangName);

			ManualLookupServerInfo[] manualLookupServerInfos = this.prepareManualLookupServerInfos(querySettings, tbid);
			if(manualLookupServerInfos == null)
				return null;

			TBHitEx[][] resTBHitEx = null;
			try
			{
				resTBHitEx = this.serverManager.ManualLookupEx(manualLookupServerInfos, term);
				
			}
			catch (Exception ex)
			{
				st.errorOccured = true;
			}
			if (resTBHitEx == null)
			{
				st.errorOccured = true;
				return null;
			}
			
			// server may be cancelled, in this case we shouldn't ask other TBs
			st.processedTBs += resTBHitEx.Length;
			if (resTBHitEx.Length != manualLookupServerInfos.Length)
				st.errorOccured = true;

			int allHitCount = 0;
			for (int i = 0; i < resTBHitEx.Length; i++)
			{
				if(resTBHitEx[i] != null )
				{
					allHitCount += resTBHitEx[i].Length;
					ProjectTBManager.UpdateHitsOnClient(resTBHitEx[i], this.infoCollection[manualLookupServerInfos[i].IndexInProjectInfoCollectionOnClient]);
				}
			}

			TBHitEx[] res = new TBHitEx[allHitCount];
			int cummulatedArrayLength = 0;
			foreach (TBHitEx[] hits in resTBHitEx)
			{
				if (hits == null)
					continue;
				hits.CopyTo(res, cummulatedArrayLength);
				cummulatedArrayLength += hits.Length;
			}

			if (allHitCount != cummulatedArrayLength)
				st.errorOccured = true;

			return res;
		}

		/// <summary>
		/// Do internal lookup. if async is false, could do_sync inside internal_lookup
		/// </summary>
		protected override TBHitEx[] internalLookup(Segment segment, bool async, TBLookupSettings mySetting, int lookupSessionId)
		{
			TBHitEx[]	res;
			LookupServerInfo[] lookupServerInfos = this.prepareLookupServerInfos(mySetting);	

			try
			{
                RentaZoVersion serverVersion = ClientSessionManager.Instance.GetServerVersion(this.url);

                TBHitEx[][] tbHits = null;
                if (serverVersion.Major >= 3)
                {
					Exception[] excepts;
					tbHits = this.serverManager.LookupEx(lookupServerInfos, segment, out excepts);
					if (excepts != null)
					{
						foreach (Exception e in excepts)
							onProcessingError(e);
					}
                }
                else
                {
					/// RentaZoVersion indicates from which version the interface of TBLockupt was changed.
					TBHit[][]		lTbHits;
					Exception[]		lExcepts = null;

					bool useOldInterface = false;
					if (serverVersion.Major < serverTBLookupInterfaceChangeVersion.Major || 
						(serverVersion.Major == serverTBLookupInterfaceChangeVersion.Major &&
						serverVersion.Minor < serverTBLookupInterfaceChangeVersion.Minor) ||
						(serverVersion.Major == serverTBLookupInterfaceChangeVersion.Major &&
						serverVersion.Minor == serverTBLookupInterfaceChangeVersion.Minor &&
						serverVersion.Build < serverTBLookupInterfaceChangeVersion.Build))
					{
						useOldInterface = true;
					}

					if (useOldInterface)
					{
						lTbHits = this.serverManager.Lookup(lookupServerInfos, segment);
					}
					else
					{
						lTbHits = this.serverManager.Lookup(lookupServerInfos, segment, out lExcepts);
					}

					if (lExcepts != null && lExcepts.Length > 0)
					{
						foreach (Exception e in lExcepts)
							onProcessingError(e);
					}
					else
					{

						tbHits = new TBHitEx[lTbHits.Length][];
						for (int arrayIndex = 0; arrayIndex != lTbHits.Length; arrayIndex++)
						{
							tbHits[arrayIndex] = new TBHitEx[lTbHits[arrayIndex].Length];

							for (int hitIndex = 0; hitIndex != lTbHits[arrayIndex].Length; hitIndex++)
							{
								TBHit hit = lTbHits[arrayIndex][hitIndex];
								tbHits[arrayIndex][hitIndex] = hit;
							}
						}
					}
                }

				if (tbHits == null)
					return null;

				if(tbHits.Length != lookupServerInfos.Length)
					throw new ApplicationException("The server manager did not return a lookup result for each requested TB. (AsyncLookupHandler_RemoteServer.Lookup)");

				// we count the hit count
				int allHitCount = 0;
				for(int i = 0; i < tbHits.Length; i++)
				{
					allHitCount += tbHits[i].Length;
					ProjectTBManager.UpdateHitsOnClient(tbHits[i], this.infoCollection[lookupServerInfos[i].IndexInProjectInfoCollectionOnClient]);
				}

				res = new TBHitEx[allHitCount];

				int cummulatedArrayLength = 0;
				foreach(TBHitEx[] hits in tbHits)
				{
					hits.CopyTo(res, cummulatedArrayLength);
					cummulatedArrayLength += hits.Length;
				}

				if(allHitCount != cummulatedArrayLength)
					throw new ApplicationException("allHitCount != currentTargetIndex. ((AsyncLookupHandler_RemoteServer.Lookup))");

				if (async && !cancelled)
				{
					onResultReady(segment, res, lookupSessionId);
				}
			}
			catch(Exception ex)
			{
				if (ex is InvalidSessionException || (ex.InnerException != null && ex.InnerException is InvalidSessionException))
				{
					ClientSessionManager.Instance.InvalidateClientSession(this.Url);
				}
				TBCompositException tex = ex as TBCompositException;
				if(tex != null)
				{
					tex.Url = this.Url;
					throw ex;
				}
				
				if (ex is TBExclusionException)
				{
					throw TBCompositException.CreateFromAll(RentaZoResourceManager.Instance.GetString("Common.Local"), String.Empty,
						RentaZoResourceManager.Instance.GetString("Termbase.ErrorLookupExclusion"),
						ex);
				}
				throw TBCompositException.CreateFromAll(this.Url, String.Empty,
					RentaZoResourceManager.Instance.GetString("Termbase.ErrorLookup"),
					ex);
			}
			return res;
		}


		/// <summary>
		/// Applies connection parameters on the handler.
		/// </summary>
		protected override void onStart()
		{
			this.serverManager = (IServerTermbaseManager)RemotingClientHelper.Instance.GetObject(typeof(IServerTermbaseManager), this.url, serverObjectName);
		}

		/// <summary>
		/// Resets the connection parameters.
		/// </summary>
		protected override void onStop()
		{
			this.serverManager = null;
		}

		/// <summary>
		/// Cancel the lookup.
		/// </summary>
		/// <param name="longOperation">True if the method is called only for lookup termination.
		/// False if the handler object shall be terminated.</param>
		protected override void onCancel(bool longOperation)
		{
			base.onCancel(longOperation);
			if (IsProcessing())
			{
				// During lookup we cancel the operation on the server
				if (longOperation)
				{
					this.serverManager.CancelOperation();
				}
			}
		}

		/// <summary>
		/// Prepares the LookupServerInfo for RemoteHandler.internalLookup method.
		/// </summary>
		/// <returns></returns>
		private LookupServerInfo[] prepareLookupServerInfos(TBLookupSettings mySettings)
		{		
			LookupServerInfo[] lookupServerInfos;
			if(mySettings.TBid() == Guid.Empty)
			{
				// We ask all termbases
				lookupServerInfos = new LookupServerInfo[this.infoCollection.Length];
			}
			else 
			{
				// We ask only one termbase
				lookupServerInfos = new LookupServerInfo[1];
			}

			int index = 0;
			for(int i = 0; i < this.infoCollection.Length; i++)
			{
				if((mySettings.TBid() == Guid.Empty || mySettings.TBid() == this.infoCollection[i].Guid) && index < lookupServerInfos.Length)
				{
					lookupServerInfos[index].QueryInfo = ProjectTBManager.CreateQueryInfo(this.infoCollection[i], 
																				  this.ProjectDefaultSettings, 
																				  this.EntryInfo, mySettings.LangCodePair);
					lookupServerInfos[index].QueryInfo.SearchSourceLangTerms = mySettings.SourceTermLookup;
					lookupServerInfos[index].Guid = this.infoCollection[i].GlobalInfo.Guid;
					lookupServerInfos[index].IndexInProjectInfoCollectionOnClient = i;
					index++;
				}
			}
			return lookupServerInfos;
		}

		/// <summary>
		/// Prepare the ManualLookupServerInfo for RemoteHandler.ManualLookup method.
		/// </summary>
		/// <returns>ManualTBLookupServerInftos array</returns>
		private ManualLookupServerInfo[] prepareManualLookupServerInfos(ManualTBLookupSettings ls, Guid tbID)
		{
			int lookupInfosLength = 0;
			if(tbID != Guid.Empty)
			{
				// ask only one server
				for(int i = 0; i < this.infoCollection.Length; i++)
				{
					if(this.infoCollection[i].GlobalInfo.Guid == tbID)
					{
						lookupInfosLength ++;							
						break;
					}
				}
				if(lookupInfosLength == 0)
					return null;
			}
			else
			{
				// ask all tbs
				lookupInfosLength = this.infoCollection.Length;
			}

			ManualLookupServerInfo[] manualLookupServerInfos = new ManualLookupServerInfo[lookupInfosLength];
			lookupInfosLength = 0;
							
			for(int i = 0; i < this.infoCollection.Length; i++)
			{
				if(tbID == Guid.Empty || this.infoCollection[i].GlobalInfo.Guid == tbID)
				{
					manualLookupServerInfos[lookupInfosLength].querySettings = ls;
					manualLookupServerInfos[lookupInfosLength].querySettings.FilterGuid = this.infoCollection[i].FilterGuid;
					manualLookupServerInfos[lookupInfosLength].Guid = this.infoCollection[i].GlobalInfo.Guid;
					manualLookupServerInfos[lookupInfosLength].IndexInProjectInfoCollectionOnClient = i;
					lookupInfosLength ++;
				}
			}
			return manualLookupServerInfos;
		}
	}

	//-----------------------------------------------------------------------------

	/// <summary>
	/// A collection of RemoteHandler entries.
	/// </summary>
	internal class RemoteHandlerCollection : CollectionBase
	{
		/// <summary>
		/// Initializes a new instance of the RemoteHandlerCollection class.
		/// </summary>
		public RemoteHandlerCollection()
		{
		}

		/// <summary>
		/// Initializes a new instance of the RemoteHandlerCollection class using the
		/// specified existing collection.
		/// </summary>
		public RemoteHandlerCollection(ICollection c)
		{
			foreach (object o in c)
			{
				OnValidate(o);
				List.Add(o);
			}
		}

		/// <summary>
		/// Returns a collection member based on its position in the list.
		/// </summary>
		/// <param name="index">The position of the requested member in the list.</param>
		/// <returns>The member at the given position.</returns>
		public RemoteHandler this[int index]
		{
			get { return (RemoteHandler)List[index]; }
			set { List[index] = value; }
		}

		/// <summary>
		/// Appends the given handler to the end of the collection.
		/// </summary>
		public int Add(RemoteHandler value) { return List.Add(value); }

		/// <summary>
		/// Returns the position of a given item in the list.
		/// </summary>
		/// <param name="value">The item whose position is to be returned.</param>
		/// <returns>The position of the given item.</returns>
		public int IndexOf(RemoteHandler value) { return List.IndexOf(value); }

		/// <summary>
		/// Inserts an entry to the given position in the list.
		/// </summary>
		public void Insert(int index, RemoteHandler value) { List.Insert(index, value); }

		/// <summary>
		/// Removes an element from the list.
		/// </summary>
		public void Remove(RemoteHandler value) { List.Remove(value); }

		/// <summary>
		/// Returns true if the list contains an entry with the given URL.
		/// </summary>
		public bool Contains(string url) 
		{
			foreach (RemoteHandler handler in List)
				if (handler.Url == url)
					return true;

			return false;
		}

		/// <summary>
		/// Returns true if the list contains a given entry.
		/// </summary>
		public bool Contains(RemoteHandler value) { return List.Contains(value);	}

		/// <summary>
		/// Finds an entry based on a project URL.
		/// </summary>
		/// <param name="url">The URL to seek for.</param>
		/// <returns>Th requested handler if found, null otherwise.</returns>
		public RemoteHandler FindByUrl(string url)
		{
			foreach (RemoteHandler handler in List)
				if (handler.Url == url)
					return handler;

			return null;
		}

		protected override void OnInsert(int index, object value)
		{
			if (value.GetType() != typeof(RemoteHandler))
				throw new ArgumentException("value must be of type RemoteHandler.", "value");
		}

		protected override void OnRemove(int index, object value)
		{
			if (value.GetType() != typeof(RemoteHandler))
				throw new ArgumentException("value must be of type RemoteHandler.", "value");
		}
	
		protected override void OnSet(int index, object oldValue, object newValue)
		{
			if (newValue.GetType() != typeof(RemoteHandler))
				throw new ArgumentException("value must be of type RemoteHandler.", "newValue");
		}
		
		protected override void OnValidate(object value)
		{
			if (value.GetType() != typeof(RemoteHandler))
				throw new ArgumentException("value must be of type RemoteHandler.", "value");
		}

		/// <summary>
		/// Returns the URL of the handlers in a string.
		/// </summary>
		/// <returns>The string describing the collection.</returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			foreach (RemoteHandler handler in this)
				sb.Append(handler.ToString());
			return sb.ToString();
		}
	}
}
