using System;
using RentaZo.Common.Application;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment;

using Bridarix.Utils;
using Bridarix.Utils.Application;


namespace RentaZo.Termbase
{

	/// <summary>
	/// Import handler for a local termbase.
	/// </summary>
	public class LocalTBImportHandler: LocalHeavyResourceHandlerBase, ITBImportHandler
	{
		/// <summary>
		/// Opens the build session at construction. The caller must already have released any view
		/// session, as BeginImport does.
		/// </summary>
		public LocalTBImportHandler(ITermBase tb, string userName)
			: base( tb.Info.Guid )
		{
			this.userName = userName;
			this.buildSession = tb.GetBuildSession(LifecycleManagedResourceTag.Plugin);
		}

		/// <summary>
		/// Disposing releases the build session. Changes that were neither committed nor cancelled
		/// are left to the build session's own disposal.
		/// </summary>
		protected override void dispose( bool disposing )
		{
			Log.WriteVerbose("Disposing LocalTBImportHandler.");
			if (disposed) 
			{
				return;
			}
			try
			{
				if (disposing)
				{
					buildSession.TryDispose();
				}
				Log.WriteVerbose("Disposed LocalTBImportHandler.");
			}
			finally
			{
				base.dispose (disposing);
			}
		}

		~LocalTBImportHandler()
		{
			Log.WriteVerbose("LocalTBImportHandler finalized.");
		}

		#region	ITBImportHandler implementation
		/// <summary>
		/// Add a single entry.
		/// </summary>
		/// <param name="entry">Item to be added.</param>
		public void AddEntry(TBEntry entry)
		{
			buildSession.AddEntry(entry);
		}

		/// <summary>
		/// Add a batch of entries.
		/// </summary>
		/// <param name="entries">Batch to add.</param>
		public void AddEntries(TBEntry[] entries)
		{
			// Entries are added one at a time. If one fails, those before it stay in the
			// uncommitted build.
			foreach (TBEntry entry in entries)
			{
				buildSession.AddEntry(entry);
			}
		}

		/// <summary>
		/// Not supported; used only by pre 6.5 client/server communication.
		/// </summary>
		/// <param name="zipFile">Batch to add, zipped.</param>
		public void AddEntriesZipped(byte[] zipFile)
		{
			throw new NotSupportedException("Used only by pre 6.5 client/server communication." );
		}

		/// <summary>
		/// Overwrite an entry by ID. If the entry does not exist, throws an exception.
		/// </summary>
		/// <param name="entry">Entry to overwrite.</param>
		public void SetEntry( TBEntry entry )
		{
			buildSession.SetEntry( entry );
		}

		/// <summary>
		/// Retrieves an item based on its id.
		/// </summary>
		/// <param name="entryId">Entry id</param>
		/// <param name="user">User requesting the entry.</param>
		/// <param name="loadImage">If true, the image will be loaded if there is one.</param>
		/// <returns>TBEntry or null if there is no entry with specified id.</returns>
		public TBEntry GetEntry( int entryId, string user, bool loadImage )
		{
			return buildSession.GetEntry( entryId, user, loadImage );
		}

		/// <summary> Commits changes since last build start. </summary>
		public void Commit()
		{
			buildSession.Commit();
		}

		/// <summary> Cancels changes since last build start. </summary>
		public void Cancel()
		{
			buildSession.CancelCommit();
		}

		/// <summary>
		/// Updates the global info of this termbase.
		/// </summary>
		/// <param name="info">New global info to set.</param>
		public void UpdateTb( TBGlobalInfo info )
		{
			// The resource info is updated and saved even when updating the session info throws.
			// The exception still reaches the caller afterwards.
			try
			{
				buildSession.UpdateInfo( info );
			}
			finally
			{
				TBFunctions.UpdateAndSaveResourceInfo( info );
			}
		}
		#endregion

		#region ITBHandlerBase implementation
		/// <summary>
		/// Indicates the user name used for this TB handler.
		/// </summary>
		public string UserName
		{
			get { return userName; }
		}
		#endregion

		#region For custom prefix support
		public bool SupportsCustomPrefix
		{
			get { return true; }
		}
		#endregion

		#region	Fields
		private readonly IBuildSession	buildSession;
		private readonly string			userName;
		#endregion
	}
}
