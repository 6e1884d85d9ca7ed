using System;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.Legacy
{
	/// <summary>
	/// The older client-side import handler on a server's import handler object (older contract), which the older
	/// TBDirectAccessHelper.InitTBImportHandler and RemoteTBDirectEditHandler.BeginImport make from the server URL and the server's
	/// handler. 209's RemoteTBImportHandler is the current one (on import sessions by Guid). Written from those two calls: each
	/// call goes to the server's handler, which is kept alive by the shared sponsor (as the older RemoteTBExportHandler does)
	/// until this one is disposed.
	/// </summary>
	public class RemoteTBImportHandler : ITBImportHandler
	{
		private readonly string remoteUrl;
		private ITBImportHandler serverHandler;

		public RemoteTBImportHandler(string remoteUrl, ITBImportHandler serverHandler)
		{
			this.remoteUrl = remoteUrl;
			this.serverHandler = serverHandler;
			if (serverHandler is MarshalByRefObject)
				LocalDirectEditHandlerBase.RegisterAtSponsor((MarshalByRefObject)serverHandler);
		}

		public string RemoteURL
		{
			get { return remoteUrl; }
		}

		public void AddEntry(TBEntry entry) { serverHandler.AddEntry(entry); }
		public void AddEntriesZipped(byte[] zipFile) { serverHandler.AddEntriesZipped(zipFile); }
		public void UpdateEntry(TBEntry entry) { serverHandler.UpdateEntry(entry); }
		public void SetEntry(TBEntry entry) { serverHandler.SetEntry(entry); }
		public void Commit() { serverHandler.Commit(); }
		public void Cancel() { serverHandler.Cancel(); }

		public TBGlobalInfo Info
		{
			get { return serverHandler.Info; }
			set { serverHandler.Info = value; }
		}

		public string UserName
		{
			get { return serverHandler.UserName; }
		}

		public bool SupportsCustomPrefix
		{
			get { return serverHandler.SupportsCustomPrefix; }
		}

		public void Dispose()
		{
			if (serverHandler == null)
				return;
			Log.WriteVerbose("Disposing RemoteTBImportHandler.");
			try
			{
				serverHandler.Dispose();
			}
			finally
			{
				if (serverHandler is MarshalByRefObject)
					LocalDirectEditHandlerBase.UnregisterAtSponsor((MarshalByRefObject)serverHandler);
				serverHandler = null;
			}
		}
	}
}
