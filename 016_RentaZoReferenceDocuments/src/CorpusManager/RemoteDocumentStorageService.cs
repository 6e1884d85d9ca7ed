using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Remoting.Lifetime;

using RentaZo.Common.Remoting;
using RentaZo.Common.Utils;
using RentaZo.ReferenceDocuments; // was RentaZo.ReferenceDocuments.CorpusProxy, a namespace of another version (CorpusProxy is a class now): RemoteDownloadDocument is in this namespace
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Common;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Security;
using RentaZo.Activator.Common;
using Bridarix.Utils;

namespace RentaZo.ReferenceDocuments.CorpusManager
{
	/// <summary>
	/// Client view of one server-stored reference document. Edit calls need an open edit session,
	/// and each one restarts the client timeout timer.
	/// </summary>
	partial class RemoteDocumentStorageService : IDocumentStorageService, IDisposable
	{
		RefDocInfo docInfo;
		CorpusInfo corpusInfo;
		string previewFolder;
		DocumentConverterConfigurationBase filterConfig;

		string serverUrl;

		IDocumentEditHandler editSession;
		bool hasEditRight;
		Timer editSessionTimeoutTimer;
		TimeSpan editTimeout = new TimeSpan(0, 5, 0); // 5 minutes
		/// <summary>
		/// Stays at DateTime.MaxValue until BeginEditMode succeeds. Read and written through
		/// Interlocked, so a 64-bit value is never seen half-written.
		/// </summary>
		long editModeStartTimeTicks = DateTime.MaxValue.Ticks;

		IServerCorpusManager serverCorpusManagerProxy;
		private event EditSessionTimeoutDelegate ar = null;				// anonymous registration

		/// <summary>
		/// Renews the lease of the remote edit session objects periodically.
		/// Workaround for a bug in the .NET Remoting.
		/// </summary>
		private static ClientSponsor clientSponsor = new ClientSponsor(TimeSpan.FromMinutes(7));

		/// <summary>
		/// The server corpus manager, obtained on first use.
		/// </summary>
		IServerCorpusManager serverCorpusManager
		{
			get
			{
				if (serverCorpusManagerProxy == null)
				{
					serverCorpusManagerProxy = RemotingClientHelper.Instance.GetObject<IServerCorpusManager>(serverUrl, "ServerCorpusManager");
				}
				return serverCorpusManagerProxy;
			}
		}

		/// <summary>
		/// Workaround for a bug in the .NET Remoting.
		/// Registers a remote edit session object at the sponsor object.
		/// </summary>
		public static void RegisterAtSponsor(IDocumentEditHandler o)
		{
			clientSponsor.Register((MarshalByRefObject)o);
		}

		/// <summary>
		/// Workaround for a bug in the .NET Remoting.
		/// Unregisters a remote edit session object from the sponsor object.
		/// </summary>
		public static void UnregisterAtSponsor(IDocumentEditHandler o)
		{
			try
			{
				clientSponsor.Unregister((MarshalByRefObject)o);
			}
			catch { }
		}

		/// <summary>
		/// Timer event in case the editing takes too long.
		/// If the user is still there, he simply resumes with <see cref="ExtendEditSession"/>
		/// </summary>
		public event EditSessionTimeoutDelegate OnEditSessionTimeout {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { ar += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { ar -= value; }
		}

		public bool IsLocalDocument
		{
			get
			{
				return false;
			}
		}


		// For remote documents, it always exists.
		// We don't know, if it was deleted just before the following calls.
		//
		public bool StorageDocumentExists
		{
			get
			{
				return true;
			}
		}

		public bool IsEditableForMe
		{
			get
			{
				return hasEditRight;
			}
		}

		/// <summary>
		/// Time UTC when edit mode started.
		/// </summary>
		public DateTime EditModeStartTime
		{
			get
			{
				// Adding 0 through Interlocked gives an atomic 64-bit read. A plain read of a long
				// is not guaranteed atomic on 32-bit runtimes.
				long t = System.Threading.Interlocked.Add(ref editModeStartTimeTicks, 0);
				return new DateTime(t);
			}
		}


		/// <param name="corpusInfo">the object is managed by the caller (for backward compatibility at least), do not modify it or keep a reference</param>
		public RemoteDocumentStorageService(string serverUrl, CorpusInfo corpusInfo, RefDocInfo docInfo)
		{
			this.serverUrl = serverUrl;
			this.corpusInfo = corpusInfo;
			this.docInfo = docInfo;
			// Edit right needs both a writable document and EditResources permission on the
			// corpus. It is worked out once here, so later permission changes are not seen.
			this.hasEditRight = !docInfo.ReadOnly && PermissionHelper.IsAuthorized(corpusInfo.Permission, RentaZo.Security.Model.ObjectPermissionType.Edit);
			
			editSessionTimeoutTimer = new Timer();
			// 5 minutes is 300000 ms, which fits in an int.
			editSessionTimeoutTimer.Interval = (int)editTimeout.TotalMilliseconds;
			editSessionTimeoutTimer.Tick += new EventHandler(editSessionTimeoutTimer_Tick);
		}

		public void CreateDocument(DocumentRow[] rows)
		{
			throw new NotSupportedException("This function is not supported for remote documents.");
		}

		/// <summary>
		/// It's the job of the caller to start the wait cursor
		/// </summary>
		public DocumentRow[] RetrieveDocument()
		{
			DateTime mod;
			return RetrieveDocument(out mod);
		}

		/// <summary>
		/// It's the job of the caller to start the wait cursor
		/// </summary>
		public DocumentRow[] RetrieveDocument(out DateTime docLastModifiedUTC)
		{
			// if it was done before, that means there's something hanging
			if (!String.IsNullOrEmpty(previewFolder) && Directory.Exists(previewFolder))
			{
				// don't handle any errors
				IOHelper.DeleteDirectoryRetry(previewFolder, true);
			}

			// DateTime.MinValue tells callers the document may have changed. The same value passed
			// to BeginEditMode is what the server compares against.
			docLastModifiedUTC = DateTime.MinValue; // assume EDITED always as we cannot get the server-side timestamp
			// The download also sets previewFolder and filterConfig. A later call first deletes
			// the folder left by the previous download.
			return countRows(RemoteDownloadDocument.DownloadRefDoc(serverUrl, corpusInfo.Guid, docInfo, out previewFolder, out tagDefinition, out externalPreviewInfo));
		}
		
		// For remote doc, don't delete it on the client.
		public string GetPreviewFolder()
		{
			return previewFolder;
		}

		public object FilterConfig
		{
			get
			{
				return filterConfig;
			}
		}

		/// <summary>
		/// Update the keywords of the stored document
		/// </summary>
		/// <param name="keywords"></param>
		public void UpdateKeywords(List<string> keywords)
		{
			serverCorpusManager.UpdateKeywords(corpusInfo.Guid, docInfo.ID, keywords.ToArray());
		}

		/// <summary>
		/// If the storage object is a reference document, it will uplaod the information that the alignment setting
		/// has been modified.
		/// </summary>
		/// <param name="value"></param>
		public void SetAlignmentDocFinished(bool value)
		{
			serverCorpusManager.SetAlignmentDocFinished(corpusInfo.Guid, docInfo.ID, value);
		}

		/// <returns>Returns true on success. A failure happens if someone has modified the document already in a "later" edit session than this one was</returns>
		public bool BeginEditMode(DateTime docLastModifiedUTC)
		{
			// Only one edit session at a time. A second call throws instead of replacing the open
			// server session.
			if (editSession != null)
			{
				throw new InvalidOperationException("Edit session has been started already.");
			}

			// If the lines below throw, this session is disposed and dropped,
			// and the exception goes on to the caller.
			editSession = serverCorpusManager.BeginDocumentEditMode(corpusInfo.Guid, docInfo.ID);
			try
			{
				// Server-side check for edit concurrency is only supported by
				// server version 4.5.26 or later.
				if (ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(4, 5, 26), this.corpusInfo.ServerURL))
				{
					// False means the document was saved in a newer edit session. The server
					// session is disposed at once, so no lock is left behind.
					if (!this.editSession.BeginEditMode(docLastModifiedUTC))
					{
						editSession.Dispose();
						editSession = null;
						return false;
					}
				}
				else
				{
					editSession.BeginEditMode(docLastModifiedUTC);
				}

				// Registering with the sponsor keeps the remote object's lease alive for as long
				// as the session is open.
				RegisterAtSponsor(editSession);
				// The start time is set only after the server has accepted edit mode.
				System.Threading.Interlocked.Exchange(ref editModeStartTimeTicks, DateTime.UtcNow.Ticks);

				// Manage timeout on the client telling the user a lag then maybe restart
				editSessionTimeoutTimer.Start();

				// success
				return true;
			}
			catch (Exception)
			{
				UnregisterAtSponsor(editSession);
				try
				{
					editSession.Dispose();
				}
				catch { }
				editSession = null;
				throw;
			}
		}

		/// <summary>
		/// This method does not check if the edit mode was has already been started or not
		/// </summary>
		public void EndEditMode()
		{
			this.endEditMode(true);
		}

		/// <summary>
		/// When throwIfNotEditing is false, having no session is a no-op. The timer tick and
		/// Dispose rely on this.
		/// </summary>
		private void endEditMode(bool throwIfNotEditing)
		{
			if (editSession == null && !throwIfNotEditing)
			{
				return;
			}
			if (editSession == null)
			{
				throw new InvalidOperationException("Edit session has not been started yet.");
			}

			// The timer is stopped first, so a tick cannot run endEditMode again while this call
			// is still in progress.
			editSessionTimeoutTimer.Stop();
			UnregisterAtSponsor(editSession);

			try
			{
				editSession.EndEditMode();
			}
			finally
			{
				// The session is disposed and cleared even if EndEditMode fails. The next
				// BeginEditMode can then start a new one.
				editSession.Dispose();
				editSession = null;
			}
		}

		/// <summary>
		/// Update the existing row in the document.
		/// </summary>
		/// <returns>The tag id (hash) of the new tag group</returns>
		public RowTagBase SharpUpdateRow(DocumentRow row)
		{
			if (editSession == null)
			{
				throw new InvalidOperationException("Edit session has not been started yet.");
			}

			// stop timer that waits for timeout
			editSessionTimeoutTimer.Stop();

			// start back
			editSessionTimeoutTimer.Start();

			return editSession.SharpUpdateRow(sharpUpdateRowBytes(row, null, null, null, null, null));
		}

		public RowTagBase[] ReplaceRows(uint firstRowInDoc, uint rangeLengthInDoc, DocumentRow[] newRows)
		{
			if (editSession == null)
			{
				throw new InvalidOperationException("Edit session has not been started yet.");
			}

			// stop timer that waits for timeout
			editSessionTimeoutTimer.Stop();

			// start back
			editSessionTimeoutTimer.Start();

			RowTagBase[] tmp = replaceRange(firstRowInDoc, rangeLengthInDoc, newRows);
			if (tmp == null)
			{
				return null;
			}
			// Going through object[] converts the reference to the array type without copying it.
			object[] objArray = tmp;
			return (RowTagBase[])objArray;
		}

		public RowTagBase[][] ReplaceRows(StorageDiffRange[] diffs)
		{
			if (editSession == null) { throw new InvalidOperationException("Edit session has not been started yet."); }

			editSessionTimeoutTimer.Stop();	// stop timer that waits for timeout
			editSessionTimeoutTimer.Start();// and start back

			RowTagBase[][] res = replaceDiffs(diffs);
			return res;
		}

		public void ReplaceDocument(DocumentRow[] rows)
		{
			if (editSession == null)
			{
				throw new InvalidOperationException("Edit session has not been started yet.");
			}

			// stop timer that waits for timeout
			editSessionTimeoutTimer.Stop();

			// start back
			editSessionTimeoutTimer.Start();

			replaceRange(0, documentRowCount, rows);
		}

		public void ExtendEditSession()
		{
			if (editSession != null)
			{
				// The server will throw an UnsupportedClientVersionException for older version editSessions,
				// which results in a popup in GUI.
				if (ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(4, 5, 20), serverUrl))
				{
					editSession.ExtendEditSession();
				}
				editSessionTimeoutTimer.Stop();
				editSessionTimeoutTimer.Start();
			}
		}

		/// <summary>
		/// On timeout, edit mode ends and subscribers are notified. A server that cannot be reached
		/// is only logged, so listeners are still told. Any other error is rethrown.
		/// </summary>
		private void editSessionTimeoutTimer_Tick(object sender, EventArgs e)
		{
			try
			{
				endEditMode(false);
			}
			catch (Exception ex)
			{
				if (!RentaZo.Common.Application.ExceptionHandlerHelper.IsServerUnavailableException(ex))
				{
					throw;
				}

				// NOTE: this should really be a warning, but it is written in an error stream for only support reasons
				Log.WriteError("RemoteDocumentStorageService.editSessionTimeoutTimer_Tick end editmode failed.", ex);
			}
			// The event is raised even if no session was open when the timer ticked.
			if (ar != null) ar();
		}

		public void Dispose()
		{
			// Any open edit session is closed before the preview folder is deleted. This is safe
			// to call when no session is open.
			endEditMode(false);
			if (!String.IsNullOrEmpty(previewFolder) && Directory.Exists(previewFolder))
			{
				// don't handle any errors
				IOHelper.DeleteDirectoryRetry(previewFolder, true);
			}

			// it will be deleted at the server soon when no longer in use by a service object
		}

	}

}
