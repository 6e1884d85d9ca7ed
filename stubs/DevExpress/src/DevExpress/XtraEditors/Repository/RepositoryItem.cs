// Stand-in for DevExpress XtraEditors Repository (not served by any registry): only the members the program's files call.
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository;

/// <summary>The settings of an editor that bar items and grids show.</summary>
public class RepositoryItem : Component
{
	public event ChangingEventHandler EditValueChanging;
	public event KeyEventHandler KeyDown;

	public string Name { get; set; }
	public bool AutoHeight { get; set; } = true;

	internal void RaiseEditValueChanging(object sender, ChangingEventArgs e) => EditValueChanging?.Invoke(sender, e);

	internal void RaiseKeyDown(object sender, KeyEventArgs e) => KeyDown?.Invoke(sender, e);
}
