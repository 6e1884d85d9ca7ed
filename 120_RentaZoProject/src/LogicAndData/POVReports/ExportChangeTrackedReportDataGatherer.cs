using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.Reports;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.LogicAndData.POVReports
{
	/// <summary>
	/// Collects the data that are needed to generate an export changes report
	/// </summary>
	internal class ExportChangeTrackedReportDataGatherer : ExportChangeTrackedReportDataGathererBase
	{
		private readonly ProjectDocument projectDoc;

		/// <summary>
		/// Constructor for ExportChangeTrackedReportDataGatherer, initializes the
		/// object with the given parameters
		/// </summary>
		/// <param name="projectDoc">The project from which the data needed for the report will be collected</param>
		/// <param name="comparedVersions">The versions for which the comparison has to be made</param>
		public ExportChangeTrackedReportDataGatherer(ProjectDocument projectDoc,
			ChangeTrackedReportComparedVersions comparedVersions)
			: base(comparedVersions)
		{
			this.projectDoc = projectDoc;
		}

		/// <summary>
		/// Looks up the document by guid in TranslationInfos and loads that exact major.minor
		/// version from the version controller.
		/// </summary>
		protected override RentaZo.Translation.TranslationDocumentCore getSpecificDocumentMinor(Guid documentGuid, int major, int minor)
		{
			ProjectTranslationDocumentInfo documentInfo = this.projectDoc.TranslationInfos[documentGuid];
			return this.projectDoc.VersionController.LoadMinorVersion(documentInfo.DocumentInfo, major, minor, false);
		}

		protected override Linguist[] getUserNames(UserNameAndId[] users)
		{
			// Only local copies of server projects have server-side user data. This path always
			// calls the server, so the full-name lookup needs a reachable server and a non-null
			// ServerProjectGuid.
			if (this.projectDoc.IsLocalCopyProject)
			{
				// Keyed by user name, so ToDictionary throws if the server returns two headers
				// with the same user name.
				Dictionary<string, ServerProjectUserHeaderInfo> usersWithName =
					RemotingObjectFactory.GetServerProjectManager(projectDoc.ServerURLForServerProject, Common.Remoting.RemotingGuiBehavior.Quiet)
						.ListServerProjectUserHeaders(projectDoc.ServerProjectGuid.Value, true).ToDictionary(u => u.UserName);
				return users.Select(u => new Linguist(getUserFullName(u, usersWithName), u.UserName)).ToArray();
			}

			// Projects that are not local copies have no full names, so the user name stands in as
			// the display name too.
			return users.Select(u => new Linguist(u.UserName, u.UserName)).ToArray();
		}

		/// <summary>
		/// Falls back to the user name when the server does not list the user or lists them with a
		/// null or empty full name.
		/// </summary>
		private static string getUserFullName(UserNameAndId user, Dictionary<string, ServerProjectUserHeaderInfo> usersWithName)
		{
			if (usersWithName.ContainsKey(user.UserName))
			{
				string userFullName = usersWithName[user.UserName].UserFullName;
				if (!string.IsNullOrEmpty(userFullName))
					return userFullName;
			}
			
			return user.UserName;
		}
	}
}
