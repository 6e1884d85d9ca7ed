using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Controls.ResFx;
using RentaZo.CoreStructures;
using RentaZo.Muse.Lifecycle;
using RentaZo.TranslationEnvironment;
using Bridarix.Utils;
using Bridarix.Utils.GUI;
using RentaZo.Muse;
using RentaZo.Muse.Common;
using RentaZo.Muse.Common.ResourceConsole;
using Segment = RentaZo.CoreStructures.Segment;
namespace RentaZo.Muse.GUI
{
	/// <summary>
	/// Manages the muses of a project and handles local muse lookups.
	/// </summary>
	public partial class MuseProjectManager : IMuseLookupProvider, IHeavyResourceProjectManager, IDisposable
	{
		#region IResourceProjectManager Members

		private readonly MuseProjectCollection musesInProject;

		public bool IsAsyncLookupInProgress { get; private set; }
		public event MuseHitDelegate HitReady;
		public event EventHandler LookupStarted;
		public event MuseLookupEndedDelegate LookupEnded;
		public event MuseLookupErrorDelegate LookupError;

		#region MuseProjectManager Class
		/// <summary>
		/// Starts an asynchronous muse lookup.
		/// </summary>
		/// <param name="lookupSessionId">Lookup session identifier</param>
		public bool AsyncLookup(Segment segment, int lookupSessionId, LanguagePair languagePair)
		{
			// A false return means the project has no muses, so no handler exists and nothing is
			// started or reported.
			if (localHandler != null)
			{
				localHandler.AsyncLookup(segment, languagePair, lookupSessionId);
				return true;
			}
			return false;
		}

		/// <summary>
		/// The wait cursor shows for the whole wait and is put back when the using block ends, even
		/// if the wait throws.
		/// </summary>
		public void WaitForAsyncProcessingToEnd(bool processWindowsMessages)
		{
			using (new CursorChanger(Cursors.WaitCursor))
			{
				if (localHandler != null)
				{
					localHandler.WaitForProcessingEnd(processWindowsMessages);
				}
			}
		}

		public void CancelOperation(bool longOperation)
		{
			if (localHandler != null)
				localHandler.Cancel(longOperation);
		}
		#endregion
		#region Events
		/// <summary>
		/// The flag is set before subscribers run, so handlers see the lookup as running.
		/// </summary>
		private void onLookupStarted()
		{
			IsAsyncLookupInProgress = true;
			// The delegate is copied first so an unsubscribe between the null check and the call
			// cannot leave a null to invoke.
			EventHandler eh = LookupStarted;
			if (eh != null)
				eh(this, null);
		}

		/// <summary>
		/// Fires the LookupEnded event.
		/// </summary>
		/// <param name="lookupSessionId">Lookup session identifier</param>
		private void onLookupEnded(int lookupSessionId)
		{
			IsAsyncLookupInProgress = false;
			MuseLookupEndedDelegate eh = LookupEnded;
			if (eh != null)
				eh(lookupSessionId);
		}

		/// <summary>
		/// Fires the LookupError event.
		/// </summary>
		/// <param name="e">The error.</param>
		private void onLookupError(Exception e)
		{
			MuseLookupErrorDelegate eh = LookupError;
			if (eh != null)
				eh(e);
		}

		/// <summary>
		/// Fires the HitReady event.
		/// </summary>
		/// <param name="hits">Hits array</param>
		/// <param name="lookupSessionId">Lookup session identifier</param>
		private void onHitReady(MuseHit[] hits, int lookupSessionId)
		{
			MuseHitDelegate eh = HitReady;
			if (eh != null)
				eh(hits, lookupSessionId);
		}
		#endregion

		#region LocalLookupHandler Class
		/// <summary>
		/// This is the job executing component for local Muse lookups -- that don't cross network borders.
		/// </summary>
		public class LocalLookupHandler : AsyncLookupHandlerBase
		{
			/// <summary>
			/// Gets or sets the list of muses to use for lookups.
			/// </summary>
			public Guid[] Muses { get; set; }

			private Segment segmentToLookup;

			/// <summary>
			/// -1 means no request is pending. The synchronous lookup also passes -1 as its session
			/// id.
			/// </summary>
			private int lookupSessionId = -1;
			private LanguagePair languagePair;

			/// <summary>
			/// Initializes a new instance of the LocalLookupHandler class.
			/// </summary>
			public LocalLookupHandler()
				: base("MuseProjectManager.LocalLookupHandler")
			{
			}

			#region IAsyncLookupHandlerBase Members

			/// <summary>
			/// Synchronous operation.
			/// </summary>
			/// <param name="segment">Segment to look up.</param>
			/// <param name="languagePair">Language pair.</param>
			/// <returns>Muse hits.</returns>
			public MuseHit[] Lookup(Segment segment, LanguagePair languagePair)
			{
				cancelled = false;
				return internalLookup(segment, languagePair, false, -1);
			}

			/// <summary>
			/// This method gets called when an asynchronous lookup needs to be
			/// started.
			/// </summary>
			/// <param name="lsi">The lookup session id is returned here.</param>
			protected override void onProcessData(out int lsi)
			{
				// The pending request is taken and cleared under the lock, but searched outside
				// it. This lets AsyncLookup queue a newer segment while this one runs.
				Segment s;
				LanguagePair lp;
				int t;

				lock (syncRoot)
				{
					// A newly queued segment clears an earlier cancel so that it is not skipped.
					// With nothing pending, the cancel flag stays as it is.
					if (segmentToLookup != null && cancelled)
						cancelled = false;

					s = segmentToLookup;
					lp = languagePair;
					t = lookupSessionId;
					lsi = t;

					segmentToLookup = null;
					lookupSessionId = -1;

					signalDataConsumed();
				}

				if (s != null)
					internalLookup(s, lp, true, lsi);
			}

			/// <summary>
			/// Starts an asynchronous lookup.
			/// </summary>
			/// <param name="segment">Segment to lookup.</param>
			/// <param name="languagePair">Languages to look up.</param>
			/// <param name="lookupSessionId">ID of the lookup session.</param>
			public void AsyncLookup(Segment segment, LanguagePair languagePair, int lookupSessionId)
			{
				// Only the latest request is kept. A segment not yet taken by onProcessData is
				// replaced, and its session never runs.
				lock (syncRoot)
				{
					this.segmentToLookup = segment;
					this.languagePair = languagePair;
					this.lookupSessionId = lookupSessionId;
					signalDataAvailable();
				}
			}

			/// <summary>
			/// Cancels the current operation.
			/// </summary>
			/// <param name="longOperation">If true, long operation is canceled. If false, the current, 
			/// short operation is canceled.</param>
			protected override void onCancel(bool longOperation)
			{
				lock (syncRoot)
				{
					// Drops a queued request that has not started. A search already running stops
					// through the cancelled flag checked in internalLookup.
					this.segmentToLookup = null;
					lookupSessionId = -1;
					signalDataConsumed();
				}
			}
			#endregion
			/// <summary>
			/// Searches the muses in order and collects all hits. Muses with no info or a different
			/// target language are skipped. In async mode each muse's hits are reported as soon as
			/// they are found, packed as the first element of an object array. Any failure stops
			/// the loop, so later muses are not searched.
			/// </summary>
			protected MuseHit[] internalLookup(Segment segment, LanguagePair languagePair, bool isAsync, int lookupSessionId)
				{
					MuseInfo museInfo = null;
					List<MuseHit> hits = new List<MuseHit>();
					foreach (Guid museGuid in Muses)
					{
						if (cancelled)
							break;

						try
						{
							museInfo = MuseManager.Instance.GetInfo(museGuid, false);

							if (museInfo != null 
								&& global::RentaZo.Languages.Language.Similar(languagePair.Target.LangCode,museInfo.LangCodePair.TargetLangCode))
							{
								Muse muse = MuseManager.Instance.GetMuse(museGuid);
								if (muse != null)
								{
									MuseHit[] museResult = muse.Lookup(segment, languagePair.Target.LangCode);
									if(museResult != null && museResult.Length > 0 )
									{
										hits.AddRange(museResult);
										if( isAsync && ! cancelled )
											onResultReady(segment,new object[]{museResult},lookupSessionId);
									}
								}
							}
						}
						catch (Exception exception)
						{
							// A MuseException passes through unchanged so it is not wrapped a
							// second time.
							if (exception is MuseException)
								throw;

							string museInfoName = "N/A";

							if(museInfo != null)
								museInfoName = museInfo.Name;
								
							throw new MuseException(MuseRes.LocalResourceNotAccessible.GetMessage( new string[] {museInfoName}),exception);
						}
					}
					return hits.ToArray();
				}

			}	
		#endregion
		#region Creation
		/// <summary>
		/// Creates a MuseProjectManager.
		/// </summary>
		public MuseProjectManager(MuseProjectCollection musesInProject)
		{
			this.musesInProject = musesInProject;
			updateLocalHandler();
		}
		#endregion

		private MuseProjectManager.LocalLookupHandler localHandler;

		/// <summary>
		/// The handler exists only while the project has muses. It is created when the first one is
		/// added and stopped, unsubscribed and disposed when the last one is removed or stopAll is
		/// set. Muses is refreshed with a new guid snapshot on every call.
		/// </summary>
		private void updateLocalHandler(bool stopAll = false)
		{
			Guid[] mg = musesInProject.MuseGuids;
			if (localHandler == null && mg.Length > 0 && !stopAll)
			{
				localHandler = new MuseProjectManager.LocalLookupHandler();
				localHandler.ResultReady += new AsyncLookupHandlerBase.ResultReadyDelegate(asyncLookupHandler_ResultReady);
				localHandler.ProcessingStarted += new EventHandler(asyncLookupHandler_ProcessingStarted);
				localHandler.ProcessingEnded += new AsyncLookupHandlerBase.ProcessingEndedDelegate(asyncLookupHandler_ProcessingEnded);
				localHandler.ProcessingError += new AsyncLookupHandlerBase.ProcessingErrorDelegate(asyncLookupHandler_LookupError);
				localHandler.Start();
			}
			else if (localHandler != null )
			{
				if (mg.Length == 0 || stopAll)
				{
					localHandler.Stop();
					localHandler.ResultReady -= new AsyncLookupHandlerBase.ResultReadyDelegate(asyncLookupHandler_ResultReady);
					localHandler.ProcessingStarted -= new EventHandler(asyncLookupHandler_ProcessingStarted);
					localHandler.ProcessingEnded -= new AsyncLookupHandlerBase.ProcessingEndedDelegate(asyncLookupHandler_ProcessingEnded);
					localHandler.ProcessingError -= new AsyncLookupHandlerBase.ProcessingErrorDelegate(asyncLookupHandler_LookupError);
					localHandler.Dispose();
					localHandler = null;
				}
			}

			if (localHandler != null)
				localHandler.Muses = mg;
		}
		#region Async lookup events
		private void asyncLookupHandler_ResultReady(Segment text, object[] result, int lookupSessionId)
		{
			// Unpacks the array that internalLookup put in the first element.
			onHitReady((MuseHit[])result[0], lookupSessionId);
		}

		private void asyncLookupHandler_ProcessingStarted(object sender, EventArgs e)
		{
			onLookupStarted();
		}

		private void asyncLookupHandler_ProcessingEnded(int lookupSessionId)
		{
			onLookupEnded(lookupSessionId);
		}

		private void asyncLookupHandler_LookupError(Exception e)
		{
			onLookupError(e);
		}
		#endregion

		/// <summary>
		/// Stops all handlers (for lookups).
		/// </summary>
		protected void stopHandlers()
		{
			// The current short lookup is cancelled before the handler is stopped and dropped.
			CancelOperation(false);

			updateLocalHandler(true);
		}

		#region IHeavyResourceProjectManager

		public ProjectInfoCollection GetProjectinfos(bool projectOnly)
		{
			// projectOnly has no effect. The list always comes from the muses in this project.
			return MuseManager.Instance.GetInfoList( musesInProject.MuseGuids).ConvertToProjectInfoList();
		}

		public ResourceProjectInfo GetPrimaryInfo(string lang)
		{
			// Muses have no primary or master resource, so these members of the interface are not
			// supported.
			throw new NotSupportedException();
		}

		public ResourceProjectInfo GetMasterInfo(string lang)
		{
			throw new NotSupportedException();
		}

		public void RemoveFromProject(GlobalInfo info, string langcode)
		{
			RemoveFromProject(getMuseInfo(info.Guid, true));
		}

		public void AddToProject(GlobalInfo info, string langcode)
		{
			AddToProject(getMuseInfo(info.Guid, true));
		}


		#endregion

		#region IHeavyResourceProjectManager Members


		public void SetPrimary(GlobalInfo globalInfo, string langCode)
		{
			throw new NotSupportedException();
		}

		public void SetMaster(GlobalInfo globalInfo, string langCode)
		{
			throw new NotSupportedException();
		}

		public GlobalInfoCollection GetLanguageTerminalGlobalInfos()
		{
			throw new NotSupportedException();
		}

		#endregion

		#endregion
		/// <summary>
		/// Disposes this component.
		/// </summary>
		public void Dispose()
		{
			stopHandlers();
		}

		/// <summary>
		/// Checks if an muse is part of the project.
		/// </summary>
		/// <param name="museGuid">Guid of the Muse to check.</param>
		/// <returns>True if the muse is part of the project, false otherwise.</returns>
		public bool PartOfProject(Guid museGuid)
		{
			return musesInProject.PartOfProject(museGuid);
		}

		/// <summary>
		/// Adds a muse to the project.
		/// </summary>
		/// <param name="museInfo">Information about the muse.</param>
		public void AddToProject(MuseInfo museInfo)
		{
			// Registration is checked before the muse is stored, so a failed check leaves the
			// project list unchanged. Adding a muse that is already present throws from the
			// collection.
			AssertRegisteredMuse(museInfo.Guid);
			musesInProject.Add(museInfo);
			updateLocalHandler();
		}

		/// <summary>
		/// Removes a muse from the project.
		/// </summary>
		/// <param name="museInfo">Information about the muse.</param>
		public void RemoveFromProject(MuseInfo museInfo)
		{
			// Throws if the muse is not in the project. In that case the handler is not touched.
			musesInProject.Remove(museInfo);
			updateLocalHandler();
		}

		public void AssertRegisteredMuse( Guid guid )
		{
			// The returned info is discarded. The call is made only for its check.
			MuseInfo info = MuseManager.Instance.GetInfo(guid, true);
		}

		public MuseInfo getMuseInfo(Guid museGuid, bool throwIfNotFound = true)
		{
			return MuseManager.Instance.GetInfo(museGuid,throwIfNotFound);
		}
	}
}
