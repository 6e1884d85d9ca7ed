/*
 * Holds the saved position, size and maximized state for the main window and each dialog. Elements
 * the serializer does not recognize are kept.
 */
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.ClientBackup.Configuration
{
	public class WindowPreferences
	{
		[XmlAnyElement]
		public XmlElement[] __forwardCompatibleElements;
		public WindowPreference MainWindowPreference { get; set; }

		public WindowPreference CustomizeDialogPreference { get; set; }

		public WindowPreference ScheduleDialogPreference { get; set; }

		public WindowPreference ConflictsDialogPreference { get; set; }

		public WindowPreference DetailsDialogPreference { get; set; }
	}

	public class WindowPreference
	{
		[XmlAnyElement]
		public XmlElement[] __forwardCompatibleElements;
		/// <summary>
		/// Missing elements deserialize as zero for these values and as false for IsMaximized.
		/// </summary>
		public int LocationX { get; set; }
		public int LocationY { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }

		public bool IsMaximized { get; set; }
	}

}
