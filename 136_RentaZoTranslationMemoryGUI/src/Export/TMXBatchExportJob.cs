/*
 * Exports several translation memories to .tmx files in one folder as a single job, and can delete
 * each memory afterwards. For each memory, prepareExportJob builds a local or remote exporter, or
 * closes that item's progress with a logged error for kinds it cannot export. The delete override
 * removes a memory and records any failure by its Guid.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Controls.ResFx;
using RentaZo.TranslationMemory.Common;
using System;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory.GUI.Export
{
	public class TMXBatchExportJob<TGuiContext> : BatchExportJobBase<TGuiContext> where TGuiContext : IGuiContext
	{
		public TMXBatchExportJob(string destinationFolder, IEnumerable<TMGlobalInfo> tms, bool deleteAfterExport = false)
			: base(destinationFolder, tms, HeavyResourceTypes.Unknown, deleteAfterExport)
		{
			base.JobInfo.Description = RentaZoResourceManager.Instance.GetString("HeavyResource.BatchExport.JobDescription.TM");
			base.JobInfo.JobTypeId = JobTypeIds.ExportTM;
			fileExtension = ".tmx";
		}

		protected override IJob prepareExportJob(INameGuidProvider resourceInfo, string filePath, ProgressForOneItem progressForOneItem)
		{
			IJob result = null;
			TMGlobalInfo tmInfo = resourceInfo as TMGlobalInfo;
			if (tmInfo.IsLocal())
			{
				result = new LocalTMXExporter(tmInfo, filePath, null);
			}
			else if (tmInfo.IsRemote())
			{
				// Uses window size 0, source-ascending order and no filter, the same defaults as a
				// single interactive export.
				result = new RemoteTMXExporter(tmInfo, filePath, 0, QueryWindowSortDimension.Source, QueryWindowSortOrder.Ascending, null);
			}
			else if (tmInfo.Type == ResourceType.LanguageTerminal)
			{
				// Progress is set to 1 of 1 and Finished, so the item counts as done even though
				// no job is built and null is returned.
				progressForOneItem.MaxGlobalProgress = 1;
				progressForOneItem.CurrentGlobalProgress = 1;
				progressForOneItem.Finished = true;
				progressForOneItem.LogError(RentaZoResourceManager.Instance.GetString("HeavyResource.BatchExport.LanguageTerminal"));
			}
			// This runs after the type branches, so a memory with a master server URL has its
			// progress closed with an error even when an exporter was already built and is
			// returned.
			if (!string.IsNullOrEmpty(tmInfo.MasterServerUrl))
			{
				progressForOneItem.MaxGlobalProgress = 1;
				progressForOneItem.CurrentGlobalProgress = 1;
				progressForOneItem.Finished = true;
				progressForOneItem.LogError(RentaZoResourceManager.Instance.GetString("HeavyResource.BatchExport.MasterServer"));
			}
			return result;
		}

		protected override void delete(INameGuidProvider resourceInfo, ProgressForOneItem progressForFile)
		{
			try
			{
				TMFunctions.DeleteTM(resourceInfo as TMGlobalInfo, reallyDelete: true);
				progressForFile.LogInfo(RentaZoResourceManager.Instance.GetString("HeavyResource.BatchExport.Deleted"));
			}
			catch (Exception ex)
			{
				progressForFile.LogError(RentaZoResourceManager.Instance.GetString("HeavyResource.BatchExport.DeleteFailed"));
				Bridarix.Utils.Log.WriteError("Failed to delete on of the selected TMs (" + resourceInfo.Name + ")", ex);
				// Keyed by Guid, so a repeated Guid keeps one entry with the latest name.
				failedToDeleteResources[resourceInfo.Guid] = resourceInfo.Name;
			}
		}
	}
}
