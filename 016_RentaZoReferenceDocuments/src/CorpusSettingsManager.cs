using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.ResFx._Reconsider_;
using RentaZo.Controls;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments
{
	/// <summary>
	/// The LiveDocs settings resources of a project: one per corpus (object id: the corpus guid) and the
	/// project's default (object id "project"), used when a corpus has none of its own.
	/// </summary>
	public class CorpusSettingsManager : ResourceInProjectManager<CorpusSettings>
	{
		public const string ProjectCorpusSettingsId = "project";

		public CorpusSettingsManager() : base("CorpusSettings")
		{
		}

		/// <summary>
		/// Opened for all objects (objectId null), each object's resources are opened under its own id, so the
		/// settings stay findable by corpus.
		/// </summary>
		public override void OpenAllResources(IProjectResourceRegistry resourceRegistry, string objectId)
		{
			if (objectId != null)
				base.OpenAllResources(resourceRegistry, objectId);
			else
				openAllResourcesPerObject(resourceRegistry);
		}

		public static List<string> GetObjectIDsFromCorpusGuids(IEnumerable<Guid> corpusGuids)
		{
			return corpusGuids.Select(g => g.ToString()).ToList();
		}

		/// <summary>The corpus's own settings, or null when it has none.</summary>
		public CorpusSettings this[Guid corpusGuid] => getResourceDataOfObject(corpusGuid.ToString());

		/// <summary>The project's default settings; the product defaults while the project has none open.</summary>
		public CorpusSettings ProjectCorpusDefaultSettings => getResourceDataOfObject(ProjectCorpusSettingsId) ?? CorpusSettings.CreateNewWithDefaults();

		public CorpusSettings GetCorpusSettingsForCorpusOrDefault(Guid corpusGuid)
		{
			return this[corpusGuid] ?? ProjectCorpusDefaultSettings;
		}

		public void OnCorpusRemovedFromProject(Guid corpusGuid)
		{
			OnCorpusesRemovedFromProject(new[] { corpusGuid });
		}

		/// <summary>The settings of corpora that left the project are closed and no longer served.</summary>
		public void OnCorpusesRemovedFromProject(Guid[] corpusGuids)
		{
			closeResourcesOfObjects(GetObjectIDsFromCorpusGuids(corpusGuids));
		}

		// The settings are read from the opened resources on each call, so nothing is kept here.
		protected override void onAllResourcesClosed() { }

		protected override void onNewResourceAvailable(string objectId, CorpusSettings data) { }

		protected override void onResourceNoLongerAvailable(string objectId, int index) { }

		protected override void onResourceDataUpdated(string objectId, int index, CorpusSettings data) { }
	}
}
