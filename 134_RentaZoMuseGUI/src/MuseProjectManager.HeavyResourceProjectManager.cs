// The members of the current IHeavyResourceProjectManager (147) that the older MuseProjectManager, written for an older
// form of the interface, does not have (in no part): written from the interface and the class's own members.
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.ResFx;
using GlobalInfo = RentaZo.Common.ResFx.GlobalInfo;

namespace RentaZo.Muse.GUI
{
	public partial class MuseProjectManager
	{
		/// <summary>The muses of this project (the class's own list, whatever the scope).</summary>
		public ProjectInfoCollection GetProjectinfos()
		{
			return GetProjectinfos(true);
		}

		/// <summary>Adds each muse to the project; muses have no language of their own in the project.</summary>
		public void AddToProject(IEnumerable<GlobalInfo> infos, string langcode, List<string> projectTargetLangCodes = null)
		{
			foreach (GlobalInfo info in infos)
				AddToProject(info, langcode);
		}

		/// <summary>Removes each muse from the project.</summary>
		public void RemoveFromProject(IEnumerable<GlobalInfo> infos, string langcode, List<string> projectTargetLangCodes = null)
		{
			foreach (GlobalInfo info in infos)
				RemoveFromProject(info, langcode);
		}

		/// <summary>A muse is never a primary resource (SetPrimary is not supported).</summary>
		public bool CanBecomePrimary(GlobalInfo gInfo)
		{
			return false;
		}

		/// <summary>
		/// The project keeps the name a muse had when it was added: a renamed muse's entry takes the new name.
		/// </summary>
		public void RefreshThisGlobalInfoInAllProjectInfos(GlobalInfo ginfo)
		{
			if (ginfo == null)
				return;
			foreach (MuseProjectCollection.MuseInProject muse in musesInProject.Muses.Where(m => m.MuseGuid == ginfo.Guid))
				muse.Name = ginfo.Name;
		}
	}
}
