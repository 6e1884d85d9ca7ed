// Written for the build (no part held it): adds target languages to a server project through the server's
// BeginAddLanguage job and follows it (ServerProjectDocument.AddLanguages runs it behind a progress form).
using System;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project
{
	/// <summary>Starts the add-languages job of a server project and follows it to its end.</summary>
	public class AddLanguageJob : ClientJobMonitoringServerJob<IGuiContextProgressForm>
	{
		private readonly Guid serverProjectGuid;
		private readonly ServerProjectAddLanguagesParams options;

		public AddLanguageJob(Guid serverProjectGuid, ServerProjectAddLanguagesParams options, string serverUrl)
			: base(serverUrl)
		{
			this.serverProjectGuid = serverProjectGuid;
			this.options = options;
		}

		protected override Guid startServerJob()
		{
			return RemotingObjectFactory.GetServerProjectManager(serverUrl, default(RemotingGuiBehavior)).BeginAddLanguage(serverProjectGuid, options);
		}
	}
}
