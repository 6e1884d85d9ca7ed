/*
 * Runs one LQA statistics export for a chosen scope. A result handler is built over a temporary
 * folder, the caller's delegate turns the counts into bytes, and those bytes are written to the
 * writer as UTF-8 text.
 */
using System;
using System.IO;
using RentaZo.CoreStructures;
using RentaZo.Project.ProjectOperations;

namespace RentaZo.Project.Reports.Lqa
{
	public class LQAStatisticsExportCore
	{
		public static void Export(LQACountInfos lqaCountInfos, Scope reportScope, TextWriter writer, Func<LQACountInfos, LQAStatisticsResultHandler, byte[]> exportAction)
		{
			LQAStatisticsOptions lqaOptions = new LQAStatisticsOptions {ActualScope = reportScope,};
			// The temporary folder is disposed when this block ends, so the delegate must produce
			// its bytes before control leaves the block.
			using (IDisposable tempFolderForScope = Bridarix.Utils.TempPathHelper.GetTempFolderForScope(out string tempDir))
			{
				LQAStatisticsResultHandler resultHandler = new LQAStatisticsResultHandler(lqaOptions, tempDir);
				byte[] exportData = exportAction(lqaCountInfos, resultHandler);
				string exportDataAsXml = System.Text.Encoding.UTF8.GetString(exportData);
				writer.Write(exportDataAsXml);
			}
		}
	}
}
