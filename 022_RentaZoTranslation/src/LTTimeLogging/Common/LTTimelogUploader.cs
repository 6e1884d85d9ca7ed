/*
 * Sends a batch of timelogs, stamped with the local current date, to the server project manager at
 * the given URL and returns the server's result. The sequence is copied to an array in the
 * constructor, so it is enumerated once and later changes to it do not affect the upload.
 * RunUploadAsync runs the blocking remoting call as a separate task, and because of
 * ConfigureAwait(false) the continuation is not sent back to the caller's context.
 */
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging;
using RentaZo.Translation.LTTimeLogging.Common.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RentaZo.Translation.LTTimeLogging.Common
{
	/// <summary> Uploads the logged and related cancelled timelogs to the server encapsulated in an IServerProjectManager object. </summary>
	internal class LTTimelogUploader
	{
		private string serverUrl;
		private LTTimelog[] logs;

		public LTTimelogUploader(string serverUrl, IEnumerable<LTTimelog> logs)
		{
			this.serverUrl = serverUrl;
			this.logs = logs.ToArray();
		}

		public async Task<LTTimelogUploadResult> RunUploadAsync()
		{
			var r = await Task.Factory
				.StartNew(Upload)
				.ConfigureAwait(false);
			return r;
		}

		private LTTimelogUploadResult Upload()
		{
			IServerProjectManager spm = RemotingObjectFactory.GetServerProjectManager(serverUrl, RemotingGuiBehavior.Auto);

			LTTimelogUploadResult uploadResult = spm.CreateDocumentTimelogs(logs, CurrentDateHelper.GetLocalCurrentDate());

			return uploadResult;
		}

	}
}
