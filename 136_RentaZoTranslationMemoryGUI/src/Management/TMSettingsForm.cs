// The TM settings form (in no part of the first commit): TMPropertiesControl reads its designer resources (the
// "warn" image of the multiple-translations warning) through this type's resources, TMSettingsForm.resx, which
// ships with the image as a blank placeholder.
using System.Windows.Forms;

namespace RentaZo.TranslationMemory.GUI.Management
{
	public class TMSettingsForm : Form
	{
	}
}
