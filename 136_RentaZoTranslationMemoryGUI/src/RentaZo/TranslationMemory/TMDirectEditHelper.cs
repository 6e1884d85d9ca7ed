using System;
using System.Windows.Forms;
using Bridarix.Utils.Threading;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.ResFx;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.Security;
using RentaZo.TMEngineWrapper;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI.OldEngine;
using RentaZo.TranslationMemory.GUI.DirectEdit;
using RentaZo.Common.Job;
using ExceptionHandler = RentaZo.Controls.Application.ExceptionHandler;
using TMExclusionException = RentaZo.TranslationMemory.Common.TMExclusionException;

namespace RentaZo.TranslationMemory
{
	public class TMDirectEditHelper
	{
        /// <summary>
        /// NGTM commits on memories with at most this many entries run without a progress bar.
        /// </summary>
        private static readonly int noProgressLimit = 1000;

		/// <summary>
		/// Creates the handler. Returns whether it was successful.
		/// </summary>
		public static bool InitTMDirectEditHandler(
			TMGlobalInfo tminfo,
            ulong maskRolesToDisplay,
			Roles roleToUse,
			out ITMDirectEditHandler tmDirectEditHandler)
		{
			tmDirectEditHandler = null;

			try
			{
				if (tminfo.IsLocal())
				{
					// An empty configured user name falls back to the Windows user name; the
					// second fallback on the call below covers a null name.
					string user = ProjectTMManager.Instance.EntryInfo.UserName != "" ? ProjectTMManager.Instance.EntryInfo.UserName : SystemInformation.UserName;
					ITMEngine tmEngine = TMEngineCollection.GetTMEngine(tminfo.TMEngineType);
					tmDirectEditHandler = CreateLocalDirectEditHandler(tmEngine, tminfo.Name, TMFunctions.GetTM(tminfo.Guid), tminfo.TMType == TranslationMemory.Common.TMType.Offline, tminfo.Guid, user?? SystemInformation.UserName, maskRolesToDisplay, roleToUse);
				}
				else 
				{
					if (tminfo.TMType == TranslationMemory.Common.TMType.LanguageTerminal)
					{
						throw new NotSupportedException("This operation is not supported for Language Terminal resources.");
					}

					string serverUrl = tminfo.Url;
					// Refresh the client registration for this server memory before any server
					// calls use its Guid.
					ProjectTMManager.Instance.UpdateRemoteRegistrations(new Guid [] {tminfo.Guid}, false, true);
					var tmManager = RemotingObjectFactory.GetServerTranslationMemoryManager(serverUrl, RemotingGuiBehavior.Interactive);
					var dirEditManager = RemotingObjectFactory.GetServerTranslationMemoryManagerDE(serverUrl, RemotingGuiBehavior.Interactive);

					// The server must finish loading the memory before a direct-edit handler can
					// be created on it, so this blocks until the job ends; the job is always
					// ended, even on failure.
					Guid loadingID = tmManager.BeginAssureTMLoaded(tminfo.Guid);
					ClientJobManager.Instance.RegisterServerJob(serverUrl, loadingID, false);
					try
					{
						ClientJobManager.Instance.WaitForJobToFinish(loadingID, false, true, null);
					}
					finally
					{
						ClientJobManager.Instance.EndJob(loadingID);
					}

					if (ClientSessionManager.Instance.ServerSupportsWCF(serverUrl))
					{
						tmDirectEditHandler = new RemoteTMDirectEditHandler(dirEditManager, tminfo.Guid, serverUrl, maskRolesToDisplay, roleToUse);
					}
					else
					{
						throw new NotSupportedException("Used only by pre 6.5 client/server communication.");
					}
				}

				// A query session is opened for every handler, so a new handler starts in query
				// mode.
				tmDirectEditHandler.CreateQuerySession(maskRolesToDisplay);
				return true;
			}
			catch(Exception ex)
			{
				// Dispose a partly built handler on any failure; a cleanup error is swallowed so
				// it cannot hide the original exception.
				try
				{
					if (tmDirectEditHandler != null)
					{
						UnInitTMDirectEditHandler(tminfo, tmDirectEditHandler);
					}
				}
				catch
				{
				}

				// Exclusion means the memory is locked by someone else, and it may arrive wrapped
				// inside a TMIdentifiedException; it gets a plain message box rather than general
				// exception handling.
				if (ex is ExclusionException || ex is TMExclusionException || 
					(ex is TMIdentifiedException && ex.InnerException is TMExclusionException))
				{
					MessageBoxEx.ShowFromUIThread(
						RentaZoResourceManager.Instance.GetString("TMDirectEdit.TMDirectEditControl.CannotCreateQS"),
						AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
				{
					ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "Common.InitFailed", false);
				}
				return false;
			}
		}
		private static ITMDirectEditHandler CreateLocalDirectEditHandler(ITMEngine tmEngine, string tmName, RentaZo.TMEngineWrapper.TranslationMemory tm, bool isOffline, Guid guid, string userName, ulong maskRolesToDisplay, Roles roleToUse)
		{
			// Only the NGTM and old engines have local handlers; any other engine throws and
			// reaches the caller's catch.
			return tmEngine switch
			{
				NGTMEngine => new LocalNGTMDirectEditHandler(tmName, guid, isOffline, userName, maskRolesToDisplay, roleToUse),
				OldTMEngine => new LocalTMDirectEditHandler(TMEngineType.LocalOldTMEngine, tmName, tm, isOffline, guid, userName, maskRolesToDisplay, roleToUse),
				_ => throw new ArgumentOutOfRangeException(nameof(tmEngine))
			};
		}
		public static void UnInitTMDirectEditHandler(TMGlobalInfo tminfo, ITMDirectEditHandler tmDirectEditHandler)
		{
			tmDirectEditHandler?.Dispose();
		}


		/// <summary>
		/// Tries to retrieve the entry at the specified idx. If that idx is inside the current query window, no server call is issued.
		/// If it's outside, the window is refreshed to nearest possible window in a direction indicated by <paramref name="goForward"/>.
		/// scrollbarUsed indicates that if the idx is outside the window, then put the scrollbar's thumb position so that it becomes 
		/// the center of the new window. If it's false, then put the idx at the first or last position of the new window.
		/// </summary>
		public static IQueryWindowItem ReadTMEntry(ITMDirectEditHandler tmDirectEditHandler, int idx, bool goForward, bool scrollbarUsed = false)
		{
			try
			{
				int allCount = tmDirectEditHandler.GetAllCountStoredOnClient();

				// Only indexes of existing entries are read; anything from allCount upward is
				// past the last entry.
				if (idx < 0 || idx >= allCount)
					return null;

				int queryWindowBeginIndex = tmDirectEditHandler.QueryWindowBeginIndex;
				int windowSize = tmDirectEditHandler.WindowSize;

				// Readjusting the queryWindowBeginIndex parameter also
				// ensures correct refetching in case an entry is deleted
				// from the middle of the query results.

				if (queryWindowBeginIndex + windowSize > allCount && allCount >= windowSize)
				{
					// Clamp the window so it ends at allCount when it would run past it, e.g.
					// allCount 95 and window size 20 give begin 75. This is skipped when fewer
					// than windowSize entries exist, so the begin index never goes negative here.
					queryWindowBeginIndex = allCount - windowSize;
					tmDirectEditHandler.QueryWindowBeginIndex = queryWindowBeginIndex;
				}

				if (idx < queryWindowBeginIndex || idx >= (queryWindowBeginIndex + windowSize))
				{
					// Need to change the QueryWindow.
					if (scrollbarUsed)
					{
						// Center the new window on idx, e.g. idx 500 and window size 20 give begin
						// 490, then clamp to the range 0 to allCount - windowSize.
						queryWindowBeginIndex = idx - windowSize/2;

						// When allCount is less than windowSize, allCount - windowSize is
						// negative; checking for below zero after the upper clamp keeps the begin
						// index at 0 in that case.
						if (queryWindowBeginIndex > allCount - windowSize)
						{
							queryWindowBeginIndex = allCount - windowSize;
						}
						if (queryWindowBeginIndex < 0)
						{
							queryWindowBeginIndex = 0;
						}
					}
					else
					{
						if (goForward)
						{
							// Moving forward puts idx at the first slot of the new window; moving
							// backward puts it at the last slot, e.g. idx 39 and size 20 give
							// begin 20.
							queryWindowBeginIndex = idx;

							if (queryWindowBeginIndex > allCount - windowSize) 
							{
								queryWindowBeginIndex = allCount - windowSize;
							}
						}
						else
						{
							queryWindowBeginIndex = idx - windowSize + 1;

							if (queryWindowBeginIndex < 0) 
							{
								queryWindowBeginIndex = 0;
							}
						}
					}

					tmDirectEditHandler.QueryWindowBeginIndex = queryWindowBeginIndex;
				}

				// Window-relative position; it is in range because the window was moved to contain
				// idx whenever it lay outside.
				return tmDirectEditHandler.GetCurrentQueryWindowItem(idx - queryWindowBeginIndex);
			}
			catch (ObjectDisposedException)
			{
				// This can happen when the DE control wants to refresh the grid in the Idle event.
				return null;
			}
		}

		/// <summary>
		/// Switches to Build session. Returns whether it was successful.
		/// </summary>
		public static bool SwitchToTMBuildSession(ITMDirectEditHandler tmDirectEditHandler, string docname)
		{
			try
			{
				tmDirectEditHandler.SwitchToBuildSession();
			}
			catch (Exception ex)
			{
				// A busy memory is reported right away; other errors are tagged with docname as
				// their source and their display is deferred.
				if (ex is TMExclusionException)
				{
					string message = RentaZoResourceManager.Instance.GetString("TMDirectEdit.CommitFailedTMBusy");
					string capt = RentaZoResourceManager.Instance.GetString("TMDirectEdit.Caption");
					MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, message, capt, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				else
				{
					string message = RentaZoResourceManager.Instance.GetString("TMDirectEdit.CommitFailed");

					TMIdentifiedException tex = (ex as TMIdentifiedException);
					if (tex != null)
					{
						tex.Src = docname;
					}
					else
					{
						tex = TMIdentifiedException.CreateFromTM(docname, message, ex);
					}

					ExceptionHandler.Instance.ProcessException(tex, true);	// showing the error condition is deferred.
				}

				return false;
			}
			return true;
		}

		/// <summary>
		/// Commits operations in a TranslationMemory.Build session. FYI: To change the session,
		/// use SwitchToQuerySession or SwitchToBuildSession.
		/// The idea behind the parameter lies in that the XLIFF callback needs full control over its
		/// commit operations, whereas the DE control shall not bother with error handling, thus:
		/// forwarding to the under laying library is represented in two kinds, which differ:
		/// <description>
		///		<list type="number">CommitOperations(docname, owner) handles exceptions</list>
		///		<list type="number">
		///			CommitOperationsSilent(), which does not do anything other but forwarding.
		///			<remark>
		///				It's public so that the caller can switch back to the QueryOperations session.
		///			</remark>
		///		</list>
		/// </description>
		/// </summary>
		public static void CommitOperationsSilent(ITMDirectEditHandler tmDirectEditHandler)
		{
			try
			{
				tmDirectEditHandler.SwitchToBuildSession();
				tmDirectEditHandler.CommitOperations(TranslationMemory.Common.TMOperation.CommitDupeMode.Default);
			}
			finally
			{
				// Runs even when the commit throws, so the handler is never left in the build
				// session; the exception still reaches the caller.
				tmDirectEditHandler.SwitchToQuerySession(tmDirectEditHandler.MaskRolesToDisplay);
			}
		}

		/// <summary>
		/// Commits the operations stored in a tm direct edit handler to a server or local TM.
		/// Shows progressbar in case of OldTM. In case of NGTM progressbar is shown only when there are too many operations.
		/// </summary>
		public static void CommitOperations(ITMDirectEditHandler tmDirectEditHandler, string docname, Form ownerForm, bool duplicateMode, TMEngineType engineType)
		{
			// Small local NGTM commits skip the progress job and the build-session switch, so no
			// session change happens on this path and exceptions reach the caller.
			if (engineType == TMEngineType.LocalNGTMEngine && tmDirectEditHandler.AllCount <= noProgressLimit)
			{
				//Ngtm shows progressbar only when there are many operations to avoid unnecessary delay.
				TMOperation.CommitDupeMode commitDupeMode = TMOperation.CommitDupeMode.Default;
				tmDirectEditHandler.CommitOperations(commitDupeMode);
				return;
			}

			try
			{
				tmDirectEditHandler.SwitchToBuildSession();

				// The job returns the failed-operation count, which is not used here; errors
				// arrive as exceptions.
				TMCommitJob job = new TMCommitJob(tmDirectEditHandler);
				uint failed = job.CommitOperations(ownerForm);
			}
			catch(Exception ex)
			{
				if (ex is TMExclusionException)
				{
					string message = RentaZoResourceManager.Instance.GetString("TMDirectEdit.CommitFailedTMBusy");
					string capt = RentaZoResourceManager.Instance.GetString("TMDirectEdit.Caption");
					MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, message, capt, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				else
				{
					string message = RentaZoResourceManager.Instance.GetString("TMDirectEdit.CommitFailed");

					TMIdentifiedException tme = null;
					if (ex is TMIdentifiedException)
					{
						tme = (TMIdentifiedException) ex;
						tme.Src = docname;
					}
					else
					{
						tme = TMIdentifiedException.CreateFromTM(docname, message, ex);
					}

					ExceptionHandler.Instance.ProcessException(tme, true);	// showing error condition is deferred.
				}
			}
			finally
			{
				// Always return to the query session, even after a failed commit, so that paging
				// through ReadTMEntry keeps working.
				tmDirectEditHandler.SwitchToQuerySession(tmDirectEditHandler.MaskRolesToDisplay);
			}
		}			
	}
}
