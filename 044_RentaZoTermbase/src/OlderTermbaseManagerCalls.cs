using System;
using RentaZo.Common.ResFx;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.Legacy
{
	/// <summary>
	/// The older TermbaseManager's calls that the older handlers of this namespace make on TermbaseManager.Instance (209's
	/// ProjectTBManager): written from those calls (TBDirectAccessHelper's GetProjectInfo).
	/// </summary>
	public static class ProjectTBManagerLegacyExtensions
	{
		/// <summary>
		/// The project info the older TBDirectAccessHelper opens a handler on: the project's own info of the termbase, else one
		/// made on the given global info. A local termbase's DataObject is its LocalTB when none is set (opened without a second
		/// system lock: AddAsNotProject, which the helper calls first, holds it).
		/// </summary>
		public static TBProjectInfo GetProjectInfo(this ProjectTBManager manager, TBGlobalInfo info)
		{
			TBProjectInfo result = null;
			foreach (TBProjectInfo projectInfo in manager.GetProjectInfos())
			{
				if (projectInfo.GlobalInfo != null && projectInfo.GlobalInfo.Guid == info.Guid)
				{
					result = projectInfo;
					break;
				}
			}
			if (result == null)
			{
				result = new TBProjectInfo();
				result.GlobalInfo = info;
			}
			if (result.DataObject == null && info.IsLocal())
			{
				result.DataObject = LocalTB.Open(info.Guid, info.Directory, info.Name, false);
			}
			return result;
		}
	}

}
