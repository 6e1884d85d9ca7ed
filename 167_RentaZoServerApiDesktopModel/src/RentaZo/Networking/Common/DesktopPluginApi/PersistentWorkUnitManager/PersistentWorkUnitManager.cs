using System;
using RentaZo.Common.AsyncWorkUnit;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Networking.Common.DesktopPluginApi.PersistentWorkUnitManager
{
	/// <summary>
	/// The requests and responses of RentaZo.Client.Api.PersistentWorkUnitManager: the work units, one
	/// unit's info, the summaries of the units given.
	/// </summary>
	public class GetWorkUnitsRequest : DesktopPluginApiRequest
	{
	}

	public class GetWorkUnitsResponse : DesktopPluginApiResponse<PersistentWorkUnitMeta[]>
	{
	}

	public class GetWorkUnitInfoRequest : DesktopPluginApiRequest
	{
		public Guid workUnitId;
	}

	public class GetWorkUnitInfoResponse : DesktopPluginApiResponse<PersistentWorkUnitInfo>
	{
	}

	public class GetWorkUnitSummaryRequest : DesktopPluginApiRequest
	{
		public Guid[] workUnitIds;
	}

	public class GetWorkUnitSummaryResponse : DesktopPluginApiResponse<ManualProcessSummaryModel[]>
	{
	}
}
