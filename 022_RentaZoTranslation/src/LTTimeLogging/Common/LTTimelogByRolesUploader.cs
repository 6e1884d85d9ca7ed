/*
 * Sends one by-roles timelog, stamped with the local current date, to the server project manager
 * at the given URL and returns the server's result. RunUploadAsync runs the blocking remoting call
 * as a separate task. Because of ConfigureAwait(false), code after the await is not sent back to
 * the caller's context.
 */
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging;
using RentaZo.Translation.LTTimeLogging.Common.Helpers;
using System;
using System.Threading.Tasks;

namespace RentaZo.Translation.LTTimeLogging.Common
{
	/// <summary> Uploads the logged and related cancelled timelogs to the server encapsulated in an IServerProjectManager object. </summary>
	internal class LTTimelogByRolesUploader
	{
		private string serverUrl;
		private LTByRolesTimelog log;

		public LTTimelogByRolesUploader(string serverUrl, LTByRolesTimelog log)
		{
			this.serverUrl = serverUrl;
			this.log = log;
		}

		public async Task<LTByRolesTimelogUploadResult> RunUploadAsync()
		{
			var r = await Task.Factory
				.StartNew(Upload)
				.ConfigureAwait(false);
			return r;
		}

		private LTByRolesTimelogUploadResult Upload()
		{
			IServerProjectManager spm = RemotingObjectFactory.GetServerProjectManager(serverUrl, RemotingGuiBehavior.Auto);

			// The date comes from the client when the upload runs, not when the object is
			// constructed.
			var uploadResult = spm.CreateDocumentTimelogsByRoles(log, CurrentDateHelper.GetLocalCurrentDate());
			
			return uploadResult;
		}
	}
}
