using System.Collections.Generic;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments.CorpusManager
{
	/// <summary>
	/// The older CorpusInfo members that the older corpus managers
	/// (CorpusManagerBase, 237's ServerCorpusManager) call, where a CorpusInfo served as the list filter
	/// and as the source of the editable properties. Written from those calls, on the current
	/// CorpusListFilter and CorpusInfo.
	/// </summary>
	public static class CorpusInfoOlderMembers
	{
		/// <summary>
		/// True when the info passes the filter given as a CorpusInfo prototype (its project, client,
		/// domain, subject, description, languages and published flag), by the rules of CorpusListFilter.
		/// </summary>
		public static bool MatchesFilterObject(this CorpusInfo info, CorpusInfo filter)
		{
			if (filter == null)
				return true;
			return filter.ToListFilter().Matches(info);
		}

		/// <summary>
		/// The current list filter for a filter given as a CorpusInfo prototype (null: no filter), as the
		/// older IServerCorpusManager.GetCorpusInfos took it (ClientCorpusManager.GetCorpusInfos).
		/// </summary>
		public static CorpusListFilter ToListFilter(this CorpusInfo filter)
		{
			if (filter == null)
				return CorpusListFilter.NoFilter();
			CorpusListFilter asFilter = new CorpusListFilter(filter.Project, filter.Client, filter.Domain,
				filter.Subject, filter.Description, filter.Languages);
			asFilter.IsPublished = filter.IsPublished;
			return asFilter;
		}

		/// <summary>
		/// Copies the editable properties (name, description, project, client, domain, subject,
		/// read-only flag and languages) of another info.
		/// </summary>
		public static void UpdateMutableProperties(this CorpusInfo info, CorpusInfo source)
		{
			info.ReadOnly = source.ReadOnly;
			info.Name = source.Name;
			info.Description = source.Description;
			info.Project = source.Project;
			info.Client = source.Client;
			info.Domain = source.Domain;
			info.Subject = source.Subject;
			info.Languages = source.Languages == null ? new List<string>() : new List<string>(source.Languages);
		}
	}
}
