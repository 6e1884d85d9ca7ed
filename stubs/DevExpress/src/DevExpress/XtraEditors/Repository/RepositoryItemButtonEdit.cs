// Stand-in for DevExpress XtraEditors Repository (not served by any registry): only the members the program's files call.
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository;

/// <summary>An editor with buttons (a drop-down button, glyph buttons).</summary>
public class RepositoryItemButtonEdit : RepositoryItem
{
	public event ButtonPressedEventHandler ButtonClick;

	public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();

	internal void RaiseButtonClick(object sender, EditorButton button) => ButtonClick?.Invoke(sender, new ButtonPressedEventArgs(button));
}
