using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace Bridarix.Utils.GUI
{
	/// <summary>
	/// Puts localized texts on forms and controls. A product may register its own localizer.
	/// </summary>
	public class ControlLocalizerBase
	{
		public static ControlLocalizerBase ControlLocalizer { get; set; } = new ControlLocalizerBase();

		/// <summary>
		/// Sets the Text of the control and of every control below it to the string named
		/// "TypeName.ControlName" (TypeName being the given control's type) in the assembly's
		/// Resources.Strings table. Controls without such a string keep their designer text.
		/// </summary>
		public virtual void SetAllTexts(Assembly assembly, Control control)
		{
			string tableName = assembly.GetName().Name + ".Resources.Strings";
			if (!assembly.GetManifestResourceNames().Contains(tableName + ".resources"))
				return;
			setTexts(new ResourceManager(tableName, assembly), control.GetType().Name + ".", control);
		}

		private static void setTexts(ResourceManager strings, string prefix, Control control)
		{
			string text = strings.GetString(prefix + control.Name);
			if (text != null)
				control.Text = text;
			foreach (Control child in control.Controls)
				setTexts(strings, prefix, child);
		}
	}
}
