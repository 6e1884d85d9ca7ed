using System;
using System.Linq;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project.Dialogs.ProjectCreateForms
{
	/// <summary>NpContentSourceControl's member that no file holds (written from its call in ListConnections).</summary>
	public partial class NpContentSourceControl
	{
		/// <summary>
		/// A cloned project keeps its connection's kind and languages: a listed connection is offered only when it is
		/// active or passive as the filter says and has the filter's source language and exactly its target languages.
		/// </summary>
		private bool filterAcceptsConnectionInfo(ContentSourceConnectionInfo info)
		{
			var targets = (info.TargetLanguages ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			return info.IsActive == filter.IsActive && info.SourceLanguage == filter.SourceLanguage
				&& targets.Length == filter.TargetLanguages.Count && targets.All(filter.TargetLanguages.Contains);
		}
	}
}
