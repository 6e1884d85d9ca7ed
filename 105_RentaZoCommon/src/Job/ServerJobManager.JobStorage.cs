using System.IO;

namespace RentaZo.Common.Job
{
	public partial class ServerJobManager
	{
		/// <summary>
		/// Written from 237's ServerCorpusManager (older server handlers): the job storage folder, where what a client
		/// uploads under an id (SendBytes) and what a job writes for download under its job id (GetBytes) are files named
		/// by the id (as 016's CorpusBinaryExporterToZip names its output by its job id). Created when asked for.
		/// </summary>
		public static string JobStoragePath
		{
			get
			{
				Directory.CreateDirectory(Instance.transferFolder);
				return Instance.transferFolder;
			}
		}
	}
}
