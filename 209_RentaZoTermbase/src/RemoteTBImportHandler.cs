/*
 * Buffers term entries for a server-side termbase import session and sends them in zipped batches.
 * The constructor opens the session with BeginImport, then looks up the login name. AddEntry and
 * SetEntry share one cache that is uploaded whenever it reaches the batch size. Commit sends
 * whatever remains and then commits. Dispose ends the session, and calls after the first do
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using RentaZo.Security;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Converters;
using RentaZo.Termbase.Common.Models;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Common.Utils;
using Bridarix.Utils;

namespace RentaZo.Termbase
{
	/// <summary>
	/// Implements ITBImportHandler using remoting.
	/// </summary>
	public class RemoteTBImportHandler : ITBImportHandler, IDisposable
	{
		/// <summary>
		/// New entries and entries with an existing ID go into this one list, so a single batch can
		/// mix both kinds.
		/// </summary>
		private readonly List<TBEntry> entryCache;
		private bool disposed;
		private readonly int batchSize;
		private readonly string userName;
		private readonly IServerTermbaseImportManager serverTBImportManager;
		private readonly Guid sessionIdOnServer;
		private readonly string serverUrl;

		/// <summary>
		/// Instantiates a RemoteTBImportHandler object. Immediately attaches a "TB Import
		/// Session" on the server side.
		/// </summary>
		/// <param name="urlOfServer">URL of server which contains the TB.</param>
		/// <param name="tbGuid">The GUID of the TB.</param>
		/// <param name="serverTBImportManager">Reference to the TB import manager.</param>
		public RemoteTBImportHandler( string urlOfServer, Guid tbGuid, IServerTermbaseImportManager serverTBImportManager )
		{
			this.serverTBImportManager = serverTBImportManager;
			// For example, 450 added entries trigger uploads at 200 and 400 during the adds, and
			// Commit sends the last 50.
			batchSize = 200;
			entryCache = new List<TBEntry>( batchSize );
			serverUrl = urlOfServer;

			// The TB Import session is attached before getting the user name.
			sessionIdOnServer = serverTBImportManager.BeginImport( tbGuid );

			// The constructor has already opened the session; if the login lookup fails, the
			// session is ended before rethrowing, because a failed constructor never reaches
			// Dispose.
			try
			{
				userName = ClientSessionManager.Instance.GetActiveLoginName( urlOfServer );
			}
			catch ( Exception )
			{
				serverTBImportManager.EndImport( sessionIdOnServer );
				throw;
			}
		}

		#region IDisposable Members

		/// <summary>
		/// Makes sure the TB Import session is terminated on the server.
		/// </summary>
		public void Dispose()
		{
			Log.WriteVerbose("Disposing Remote TB import handler.");

			// This guard makes EndImport run at most once, but the log line above is still written
			// on every call.
			if ( disposed )
				return;

			disposed = true;

			serverTBImportManager.EndImport( sessionIdOnServer );
		}

		#endregion

		private byte[] ZipEntryList( string name, TBEntry[] entries )
		{
			using ( var memStream = new MemoryStream() )
			{
				var sz = new ZipOutputStream( memStream ) {UseZip64 = UseZip64.Off};

				// The archive holds one entry with the given name, containing the whole serialized
				// array.
				sz.PutNextEntry( new ZipEntry( name ) );

				// MQC - 30436 - Eliminate BinaryFormatter. 11.4 : Compatibility code for pre-11.4 servers.
				if (ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.EliminateBinaryFormatterPart11_4, serverUrl))
				{
					// Servers at or above the required version receive protobuf DTOs; older
					// servers get the TBEntry array through BinaryFormatter.
					ProtoBuf.Serializer.Serialize(sz, entries.Select(e => e.ToDto()).ToArray());
				}
				else
				{
					// This does compatibility with pre-11.4 servers.
					var bf = new BinaryFormatter();
					bf.Serialize( sz, entries );
				}

				// Finish writes the zip central directory; without it, ToArray would return an
				// incomplete archive.
				sz.Finish();

				sz.Flush();

				return memStream.ToArray();
			}
		}

		private void uploadCache()
		{
			using ( var ric = new RemotingInvocationContext( RemotingInvocationContext.TimeOutEnum.TermbaseLengthy ) )
				serverTBImportManager.ImportAddOrSetEntriesZipped( sessionIdOnServer, ZipEntryList("Entries", entryCache.ToArray()) );

			// If the upload throws, this line is not reached, so the entries stay cached.
			entryCache.Clear();
		}

		#region ITBImportHandler Members

		private void addEntry( TBEntry entry )
		{
			// An ID of -1 marks an entry that does not exist yet.
			if ( entry.ID != -1 )
				throw new ArgumentException( "addEntry should not be called with a valid entry id. Call SetEntry in this case." );

			entryCache.Add( entry );
			if ( entryCache.Count >= batchSize )
				uploadCache();
		}

		public void AddEntry( TBEntry entry )
		{
			addEntry( entry );
		}

		public void AddEntriesZipped( byte[] zipFile )
		{
			// The archive is sent at once, without flushing the cache first, so cached entries
			// reach the server after it.
			using ( var ric = new RemotingInvocationContext( RemotingInvocationContext.TimeOutEnum.TermbaseLengthy ) )
				serverTBImportManager.ImportAddOrSetEntriesZipped( sessionIdOnServer, zipFile );
		}

		public void SetEntry( TBEntry entry )
		{
			if ( entry.ID == -1 )
				throw new ArgumentException( "addEntry should not be called with an invalid entry id. Call AddEntry in this case." );

			entryCache.Add( entry );

			if ( entryCache.Count >= batchSize )
				uploadCache();
		}

		public TBEntry GetEntry( int entryId, string user, bool loadImage )
		{
			throw new NotSupportedException("GetEntry is not supported by remote TB calls. If you need this, an effective solution is to be implemented, do not download TB entries from server one by one.");
		}

		public void UpdateTb( TBGlobalInfo info )
		{
			using ( var ric = new RemotingInvocationContext( RemotingInvocationContext.TimeOutEnum.TermbaseLengthy ) )
				serverTBImportManager.UpdateTb( sessionIdOnServer, info );
		}

		public void Commit()
		{
			// The finally block still sends ImportCommit if the last upload throws; the upload
			// error then propagates.
			try
			{
				if ( entryCache.Count != 0 )
					uploadCache();
			}
			finally
			{
				using ( var ric = new RemotingInvocationContext( RemotingInvocationContext.TimeOutEnum.TermbaseLengthy ) )
					serverTBImportManager.ImportCommit( sessionIdOnServer );
			}
		}

		public void Cancel()
		{
			// Cached entries are left in place, and the session stays open until Dispose.
			serverTBImportManager.ImportCancel( sessionIdOnServer );
		}

		public string UserName
		{
			get { return userName; }
		}

		public bool SupportsCustomPrefix
		{
			get { return true; }
		}

		#endregion
	}
}
