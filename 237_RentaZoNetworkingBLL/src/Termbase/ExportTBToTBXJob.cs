/*
 * Runs a termbase export to TBX as a job: DoJob passes the stored termbase info and config to
 * TBXExporter.
 */
using RentaZo.Common.Job;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;

namespace RentaZo.Networking.BLL.Termbase
{
	public class ExportTBToTBXJob : JobBase
	{
		TBProjectInfo tbInfo;
		TBXExportConfig config;

		public ExportTBToTBXJob(TBProjectInfo tbInfo, TBXExportConfig config)
		{
			this.tbInfo = tbInfo;
			this.config = config;
		}
		/// <summary>
		/// Marks the termbase as recently accessed.
		/// </summary>
		public override void UpdateResourceLastUsedTime()
		{
			tbInfo.UpdateTimeOfLastAccess();
		}
		public override void DoJob()
		{
			TBXExporter.Export(tbInfo, config);
		}
	}
}
