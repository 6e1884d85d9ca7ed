/*
 * Wraps three persistent work-unit queries of the desktop plugin API. Each public method builds
 * the matching request, sends it through DesktopPluginApiClient and blocks on .Result for the
 * response. It then lets the optional Guard callback inspect the response and converts its return
 * value through ModelMapper. The private ToDesktopApiModel overloads only forward to ModelMapper,
 * chosen by argument type.
 */
using System;
using System.Net.Http;
using RentaZo.DesktopApi.Client;
using RentaZo.DesktopApi.DataModel;
using RentaZo.Networking.Common.AsiaOnlineMT;
using PersistentWorkUnitMeta = RentaZo.Common.AsyncWorkUnit.PersistentWorkUnitMeta;
using ManualProcessSummaryModel = RentaZo.TranslationEnvironment.ProjectTemplate.ManualProcessSummaryModel;


namespace RentaZo.Client.Api
{
	/// <summary>
	/// Manager for persistent work units.
	/// </summary>
	public sealed class PersistentWorkUnitManager : DesktopPluginApiClientBase
	{
		/// <summary>
		/// Gets work units.
		/// </summary>
		public PersistentWorkUnitMeta[] GetWorkUnits()
		{
			var request = new RentaZo.Networking.Common.DesktopPluginApi.PersistentWorkUnitManager.GetWorkUnitsRequest();

			// .Result blocks the calling thread until the response arrives, and a faulted task
			// surfaces here as an AggregateException.
			var response = DesktopPluginApiClient.SendRequestAsync<RentaZo.Networking.Common.DesktopPluginApi.PersistentWorkUnitManager.GetWorkUnitsResponse>(request).Result;

			// Guard runs before ReturnValue is read, so a Guard that throws stops the method. When
			// Guard is null, the response is mapped without any check.
			if (Guard != null)
			{
				Guard(response);
			}

			return ModelMapper.Map_PersistentWorkUnitMeta_PersistentWorkUnitMeta(response.ReturnValue);
		}

		/// <summary>
		/// Gets info.
		/// </summary>
		public PersistentWorkUnitInfo GetWorkUnitInfo(Guid workUnitId)
		{
			var request = new RentaZo.Networking.Common.DesktopPluginApi.PersistentWorkUnitManager.GetWorkUnitInfoRequest();
			request.workUnitId = workUnitId;

			var response = DesktopPluginApiClient.SendRequestAsync<RentaZo.Networking.Common.DesktopPluginApi.PersistentWorkUnitManager.GetWorkUnitInfoResponse>(request).Result;

			if (Guard != null)
			{
				Guard(response);
			}

			return ToDesktopApiModel(response.ReturnValue);
		}

		/// <summary>
		/// Gets workunit summary.
		/// </summary>
		public ManualProcessSummaryModel[] GetWorkUnitSummary(Guid[] workUnitIds)
		{
			var request = new RentaZo.Networking.Common.DesktopPluginApi.PersistentWorkUnitManager.GetWorkUnitSummaryRequest();
			// The id array is passed on as given; null or empty input is not checked here.
			request.workUnitIds = workUnitIds;

			var response = DesktopPluginApiClient.SendRequestAsync<RentaZo.Networking.Common.DesktopPluginApi.PersistentWorkUnitManager.GetWorkUnitSummaryResponse>(request).Result;

			if (Guard != null)
			{
				Guard(response);
			}

			return ToDesktopApiModel(response.ReturnValue);
		}


		#region Transformers

		/// <summary>
		/// Converts the common-layer PersistentWorkUnitInfo to the DesktopApi.DataModel one, which
		/// adds ProjectName on top of AsyncWorkUnitInfo.
		/// </summary>
		private PersistentWorkUnitInfo ToDesktopApiModel(RentaZo.Common.AsyncWorkUnit.PersistentWorkUnitInfo src)
		{
			return ModelMapper.Map_PersistentWorkUnitInfo_PersistentWorkUnitInfo(src);
		}

		/// <summary>
		/// The parameter and return type are the same, because the ManualProcessSummaryModel alias
		/// names RentaZo.TranslationEnvironment.ProjectTemplate.ManualProcessSummaryModel. The
		/// result is whatever ModelMapper returns for it.
		/// </summary>
		private ManualProcessSummaryModel[] ToDesktopApiModel(RentaZo.TranslationEnvironment.ProjectTemplate.ManualProcessSummaryModel[] src)
		{
			return ModelMapper.Map_ManualProcessSummaryModel_ManualProcessSummaryModel(src);
		}
		#endregion
	}
}
