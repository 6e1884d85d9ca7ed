using System;
using RentaZo.Common.Threading;
using RentaZo.Translation;
using System.Runtime.Remoting.Messaging;
using RentaZo.Security.Server;

namespace RentaZo.Networking.BLL.ServerDocument {
  // Playing Online Project data on the server side.
	// (which is a special format with client/server/last_modified columns)
	// in a locking/caching fashion.
	class ServerOnlineTranslationDocument {

		public Guid DocumentGuid;

		public Guid ServerProjectGuid;

		public string DocumentName;

		public string TargetLangCode;

		/// <summary>
		/// You need to acquire a lock before using the document!
		/// </summary>
		public TranslationDocument Document;

		public DateTime LastUsed;

		/// <summary>
		/// Multiple operations can read a document, but only one can write it.
		/// If a read or a write lock is held, this property is true.
		/// If it is false in the time of the check, you can be sure that there are
		/// no running operations.
		/// This is used when deciding a document to be unloaded when needed.
		/// </summary>
		public bool InUse {
			// Checks only whether the current thread holds a lock, assuming RWLockSlim behaves
			// like ReaderWriterLockSlim; other threads' locks do not show here.
			get { return rwLock.IsReadLockHeld || rwLock.IsWriteLockHeld; }
		}

		public string Key {
			get { return ServerDocumentManager.GetDocumentKey(this.ServerProjectGuid, DocumentGuid); }
		}

		RWLockSlim rwLock;

		/// <summary>
		/// The returned scope must be disposed to release the lock; on disposal it logs with the
		/// same session id.
		/// </summary>
		public ReadLockScope AcquireReadLock(int milliseconds) {
			try {
				ReadLockScope result = new ReadLockScope(this.rwLock, milliseconds);
				result.LogStringWhenDisposed = String.Format("{{{0}}} Read lock disposed for document '{1}'.",
					Session.Current != null ? Session.Current.SessionKey.GetGuid().ToString() : "0", this.DocumentName);
				Bridarix.Utils.Log.WriteInfo(String.Format("{{{0}}} Read lock acquired on document '{1}'.",
					Session.Current != null ? Session.Current.SessionKey.GetGuid().ToString() : "0", this.DocumentName),
					"ServerOnlineTranslationDocument", RentaZo.Security.Server.Session.CurrentUserNameForLog);
				return result;
			} catch(LockWaitTimeoutException) {
				Bridarix.Utils.Log.WriteWarning(String.Format("{{{0}}} Could not acquire read lock on document '{1}'.",
					Session.Current != null ? Session.Current.SessionKey.GetGuid().ToString() : "0", this.DocumentName), "ServerOnlineTranslationDocument", Session.CurrentUserNameForLog);
				// The timeout is rethrown after logging, so callers still see the failure.
				throw;
			}
		}

		/// <summary>
		/// Same contract as AcquireReadLock, but for exclusive access while the document is
		/// modified.
		/// </summary>
		public WriteLockScope AcquireWriterLock(int milliseconds) {
			try {
				WriteLockScope result = new WriteLockScope(this.rwLock, milliseconds);
				result.LogStringWhenDisposed = String.Format("{{{0}}} Write lock disposed for document '{1}'.",
					Session.Current != null ? Session.Current.SessionKey.GetGuid().ToString() : "0", this.DocumentName);
				Bridarix.Utils.Log.WriteInfo(String.Format("{{{0}}} Write lock acquired on document '{1}'.",
					Session.Current != null ? Session.Current.SessionKey.GetGuid().ToString() : "0", this.DocumentName),
					"ServerOnlineTranslationDocument", RentaZo.Security.Server.Session.CurrentUserNameForLog);
				return result;
			} catch(LockWaitTimeoutException) {
				Bridarix.Utils.Log.WriteWarning(String.Format("{{{0}}} Could not acquire write lock on document '{1}'.",
					Session.Current != null ? Session.Current.SessionKey.GetGuid().ToString() : "0", DocumentName), "ServerOnlineTranslationDocument", Session.CurrentUserNameForLog);
				throw;
			}
		}

		/// <summary>
		/// Guards LastUsed only; it plays no part in the document read/write locking.
		/// </summary>
		object sync = new object();

		public ServerOnlineTranslationDocument(TranslationDocData docData, Guid projectId, string docName, string targetLangCode) {

      if(docData == null)
        throw new ArgumentNullException("docData");
      // An empty guid would produce an ambiguous cache key in
      // ServerDocumentManager.GetDocumentKey.
      if(docData.DocumentGuid == Guid.Empty)
        throw new ArgumentException("A valid GUID is expected");
      if(projectId == Guid.Empty)
        throw new ArgumentException("A valid GUID is expected");
			if(docName == null)
				throw new ArgumentNullException("docName");
			if(targetLangCode == null)
				throw new ArgumentNullException("targetLangCode");
			
			DocumentGuid = docData.DocumentGuid;
      ServerProjectGuid = projectId;
			DocumentName = docName;

			Document = new TranslationDocument(targetLangCode);
			Document.Data = docData;
			((RentaZo.ApplicationFramework.Document)Document).Name = docName;
			TargetLangCode = targetLangCode;

			LastUsed = DateTime.Now;

			rwLock = new RWLockSlim();
		}

    public void UpdateLastUsedTime() {
			// Read-locked callers may run at the same time, so the timestamp update takes its own
			// lock.
			lock(sync) {
				LastUsed = DateTime.Now;
			}
		}

		/// <summary>
		/// Called only by ServerDocumentManager.
		/// </summary>
		internal void ReleaseAllLocks() {
			// These checks apply to the calling thread only, so this releases only the locks that
			// thread holds.
			if(rwLock.IsReadLockHeld) {
				rwLock.ExitReadLock();
			}
			if(rwLock.IsWriteLockHeld) {
				rwLock.ExitWriteLock();
			}
		}
	}
}
