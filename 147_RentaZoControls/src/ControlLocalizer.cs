using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Controls
{
	/// <summary>
	/// The program's localizer of Windows Forms controls and WPF elements.
	/// </summary>
	public class ControlLocalizer : RentaZo.Common.Localizer.ControlLocalizer, IControlLocalizer
	{
		public static new ControlLocalizer Instance { get; } = new ControlLocalizer();

		/// <summary>
		/// Sets the texts of the WPF element and of every named element below it to the string named
		/// "TypeName.ElementName" (TypeName being the given element's type) in the assembly's
		/// Resources.Strings table. Elements without such a string keep their markup text.
		/// </summary>
		public void SetAllWPFTexts(Assembly assembly, FrameworkElement element)
		{
			string tableName = assembly.GetName().Name + ".Resources.Strings";
			if (!assembly.GetManifestResourceNames().Contains(tableName + ".resources"))
				return;
			setWPFTexts(new ResourceManager(tableName, assembly), element.GetType().Name + ".", element);
		}

		private static void setWPFTexts(ResourceManager strings, string prefix, DependencyObject node)
		{
			if (WpfLocalizerSettings.GetIgnoreInAutoLocalization(node))
				return;
			string text = node is FrameworkElement element && !string.IsNullOrEmpty(element.Name)
				? strings.GetString(prefix + element.Name) : null;
			if (text != null)
			{
				switch (node)
				{
					case Window window: window.Title = text; break;
					case HeaderedContentControl headered: headered.Header = text; break;
					case HeaderedItemsControl headeredItems: headeredItems.Header = text; break;
					case ContentControl content: content.Content = text; break;
					case TextBlock textBlock: textBlock.Text = text; break;
				}
			}
			foreach (object child in LogicalTreeHelper.GetChildren(node))
				if (child is DependencyObject dependencyChild)
					setWPFTexts(strings, prefix, dependencyChild);
		}
	}
}
