using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.ResFx._Reconsider_;
using RentaZo.Controls;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory
{
	/// <summary>
	/// The TM settings resources of a project: one per translation memory (object id: the TM guid) and the
	/// project's default (object id "project"), used when a TM has none of its own.
	/// </summary>
	public class TMSettingsManager : ResourceInProjectManager<TMSettings>, ITMSettingsManager
	{
		public const string ProjectTMSettingsId = "project";

		public TMSettingsManager() : base("TMSettings")
		{
		}

		/// <summary>
		/// Opened for all objects (objectId null), each object's resources are opened under its own id, so the
		/// settings stay findable by TM.
		/// </summary>
		public override void OpenAllResources(IProjectResourceRegistry resourceRegistry, string objectId)
		{
			if (objectId != null)
				base.OpenAllResources(resourceRegistry, objectId);
			else
				openAllResourcesPerObject(resourceRegistry);
		}

		public static List<string> GetObjectIDsFromTMGuids(IEnumerable<Guid> tmGuids)
		{
			return tmGuids.Select(g => g.ToString()).ToList();
		}

		/// <summary>The TM's own settings, or null when it has none.</summary>
		public TMSettings this[Guid tmGuid] => getResourceDataOfObject(tmGuid.ToString());

		/// <summary>The project's default settings; the product defaults while the project has none open.</summary>
		public TMSettings ProjectTMDefaultSettings => getResourceDataOfObject(ProjectTMSettingsId) ?? TMSettings.CreateNewWithDefaults();

		public TMSettings GetTMSettingsForTMOrDefault(Guid tmGuid)
		{
			return this[tmGuid] ?? ProjectTMDefaultSettings;
		}

		/// <summary>The settings of a TM that left the project are closed and no longer served.</summary>
		public void OnTMRemovedFromProject(Guid tmGuid)
		{
			closeResourcesOfObjects(new[] { tmGuid.ToString() });
		}

		// The settings are read from the opened resources on each call, so nothing is kept here.
		protected override void onAllResourcesClosed() { }

		protected override void onNewResourceAvailable(string objectId, TMSettings data) { }

		protected override void onResourceNoLongerAvailable(string objectId, int index) { }

		protected override void onResourceDataUpdated(string objectId, int index, TMSettings data) { }
	}
}
