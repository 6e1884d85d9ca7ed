namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// The older server's import log (written from 237's ServerTermbaseManager, which writes the warnings of a TBX import into a
	/// text file of this name in its import log folder and tells the client the name).
	/// </summary>
	public partial class TBXImportResultInfo
	{
		public string LogFileName { get; set; }
	}
}
