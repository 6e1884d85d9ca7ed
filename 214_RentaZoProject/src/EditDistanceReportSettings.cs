using System.Linq;
using System.Xml.Linq;

namespace RentaZo.Project
{
	/// <summary>
	/// Keeps track of what kind of edit distance report shall be 
	/// generated.
	/// </summary>
	public class EditDistanceReportSettings
	{
		/// <summary>
		/// If this is true, the report will list the details per TM for each file.
		/// </summary>
		public bool ShowFileDetails { get; set; }

		/// <summary>
		/// If this is true, the report will show the summary for the files.
		/// </summary>
		public bool ShowFileSummary { get; set; }

		/// <summary>
		/// If this is true, the header, the file sections, and the file summaries
		/// will be shown in the report.
		/// </summary>
		public bool FileMode { get; set; }

		/// <summary>
		/// If this is true, the project summary section will be shown in the report.
		/// </summary>
		public bool ProjectMode { get; set; }

		/// <summary>
		/// If this is true, only the differences will be listed.
		/// </summary>
		public bool DiffMode { get; set; }

		/// <summary>
		/// Defaults produce a per-file report with details and summaries; the project summary and
		/// difference-only listing stay off until set.
		/// </summary>
		public EditDistanceReportSettings()
		{
			ShowFileDetails = true;
			ShowFileSummary = true;

			FileMode = true;
			ProjectMode = false;
			DiffMode = false;
		}

		/// <summary>
		/// Creates an XML element from the contents of the object.
		/// The tag would be &lt;Settings>.
		/// </summary>
		public XElement WriteToXml()
		{
			// Each flag becomes a child element whose text is the boolean rendered by LINQ to XML,
			// e.g. <FileMode>true</FileMode>.
			XElement retVal = new XElement("Settings",
				new XElement("ShowFileDetails", ShowFileDetails),
				new XElement("ShowFileSummary", ShowFileSummary),
				new XElement("FileMode", FileMode),
				new XElement("ProjectMode", ProjectMode),
				new XElement("DiffMode", DiffMode));

			return retVal;
		}
	}
}
