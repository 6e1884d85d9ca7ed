/*
 * Holds the TAUS plugin options, keeping unknown XML elements so they survive serialization.
 */
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml;

namespace RentaZo.TAUS
{
	public class TAUSSettings
	{
		[XmlAnyElement]
		public XmlElement[] __forwardCompatibleElements;

		public bool PluginEnabled = true;

		public string UserName;
		public string Password;
		public bool AdjustBIU = true;
		public bool InsertRequiredTags = false;
	}
}
