/*
 * Exports a batch of corpora to .zip files in a destination folder, and can also delete corpora.
 * The overrides give, for one corpus at a time, the export job to run and the delete step. The
 * choice of export job depends on whether the corpus is local or remote. A failed deletion is
 * logged and recorded in failedToDeleteResources, keyed by GUID, instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Common;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Controls.ResFx;
using System.Threading;
using RentaZo.Controls.Job;
using RentaZo.ReferenceDocuments.Transport;
using RentaZo.ReferenceDocuments.CorpusManager;
using Bridarix.Utils;

namespace RentaZo.ReferenceDocuments.GUI.Transport
{
	public class CorpusBatchExportJob<TGuiContext> : BatchExportJobBase<TGuiContext>
		where TGuiContext : IGuiContext
	{

		#region Public interface

		public CorpusBatchExportJob(string destinationFolder, IEnumerable<CorpusInfo> corporaInfos, bool isExportAndDelete = false)
			: base(destinationFolder, corporaInfos, HeavyResourceTypes.Corpus, isExportAndDelete)
		{
			//This job accesses the web server in order to retrieve the lsit of its reference documents through 
			// the corpus proxy, or request their downloads
			JobInfo.Description = RentaZoResourceManager.Instance.GetString("HeavyResource.BatchExport.JobDescription.Corpus");
			JobInfo.JobTypeId = JobTypeIds.ExportLiveDocs;
			fileExtension = ".zip";
		}

		#endregion

		#region IJob methods

		protected override void delete(INameGuidProvider resource, ProgressForOneItem progressForFile)
		{
			try
			{
				// Gets the exception from tryDeleteCorpus only after all its retries fail.
				tryDeleteCorpus(resource as CorpusInfo);
				progressForFile.LogInfo(RentaZoResourceManager.Instance.GetString("HeavyResource.BatchExport.Deleted"));
			}
			catch (Exception e)
			{				
				progressForFile.LogError(RentaZoResourceManager.Instance.GetString("HeavyResource.BatchExport.DeleteFailed"));
				Log.WriteError("Failed to delete on of the selected corpora (" + resource.Name + ")", e);
				// The indexer overwrites, so a repeated GUID leaves one entry.
				failedToDeleteResources[resource.Guid] = resource.Name;
			}
		}
		private static void tryDeleteCorpus(CorpusInfo corpusInfo)
		{
			// This allows four attempts in all. Each failure with tries above zero decrements it
			// and sleeps, so 3→2→1→0 gives three 200 ms waits (600 ms). The fourth failure
			// rethrows.
			int tries = 3;
			int sleepInterval = 200;
			bool succes = false;
			while (!succes)
			{
				try
				{
					CorpusFunctions.DeleteCorpus(corpusInfo);
					succes = true;
				}
				catch
				{
					if (tries == 0)
					{
						// A bare throw keeps the original stack trace for the logging in delete.
						throw;
					}
					tries--;
					Thread.Sleep(sleepInterval);
				}
			}
		}

		#endregion

		#region JobBase methods

		protected override IJob prepareExportJob(INameGuidProvider resourceInfo, string filePath, ProgressForOneItem progressForOneItem)
		{
			// resourceInfo must be a CorpusInfo. Otherwise the as-cast yields null and IsLocal()
			// fails.
			CorpusInfo corpusInfo = resourceInfo as CorpusInfo;
			IJob job = null;
			if (corpusInfo.IsLocal())
			{
				job = new ExportReferenceDocsJob(corpusInfo, filePath);
			}
			else
			{
				job = new ExportRemoteReferenceDocsJob(corpusInfo, filePath);
			}
			return job;
		}

		#endregion
	}
}
