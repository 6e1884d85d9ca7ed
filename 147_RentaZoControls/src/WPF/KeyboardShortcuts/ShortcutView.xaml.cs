/*
 * Code-behind for a shortcut item's view: it localizes its texts, pushes keys from the editor text
 * box into the bound ShortcutViewModel's ShortcutKey, and focuses the editor when it becomes
 * visible.
 */
using RentaZo.Common;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Controls.WPF.KeyboardShortcuts
{
	public partial class ShortcutView : UserControl
	{
		public ShortcutView()
		{
			this.InitializeComponent();
			ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
		}

		private void ShortcutEditorTextBox_OnShortcutChanged(ShortcutKey shortcut)
		{
			(base.DataContext as ShortcutViewModel).ShortcutKey = shortcut;
		}

		private void shortcutEditor_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if ((bool)e.NewValue)
			{
				this.shortcutEditor.Focus();
			}
		}
	}
}
