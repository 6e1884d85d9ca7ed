using System.Linq;
using System.Windows.Forms;

namespace RentaZo.Controls.WPF.KeyboardShortcuts
{
	/// <summary>
	/// The inline tag shortcut dialog: lists the tags of the editor content's inline tag context, removes the
	/// selected one or adds a new one from a name and the tag it expands to. It edits the content it is given
	/// (the caller passes a copy and keeps it only on OK). Written from its caller (CommandShortcutManager).
	/// </summary>
	public class TagShortcutEditorForm : Form
	{
		private readonly ShortcutEditorViewModel editorContent;
		private readonly ListBox tagList = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Name" };
		private readonly TextBox nameBox = new TextBox { Dock = DockStyle.Top };
		private readonly TextBox tagBox = new TextBox { Dock = DockStyle.Top };
		private readonly CheckBox selfClosingBox = new CheckBox { Dock = DockStyle.Top, Text = "Self-closing" };

		public TagShortcutEditorForm(ShortcutEditorViewModel editorContent)
		{
			this.editorContent = editorContent;
			Text = "Inline tag shortcuts";
			var add = new Button { Text = "Add", Dock = DockStyle.Top };
			var remove = new Button { Text = "Remove", Dock = DockStyle.Bottom };
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
			add.Click += (s, e) => addTag();
			remove.Click += (s, e) => removeTag();
			Controls.AddRange(new Control[] { tagList, add, selfClosingBox, tagBox, nameBox, remove, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
			refreshList();
		}

		private void addTag()
		{
			if (string.IsNullOrWhiteSpace(nameBox.Text) || string.IsNullOrWhiteSpace(tagBox.Text))
			{
				return;
			}
			editorContent.InlineTagShortcuts.AddTagItem(new TagShortcutViewModel(nameBox.Text.Trim(), tagBox.Text.Trim(), selfClosingBox.Checked, default(RentaZo.Common.LightResources.KeyboardShortcuts.ShortcutKey)));
			refreshList();
		}

		private void removeTag()
		{
			if (tagList.SelectedItem is TagShortcutViewModel tag)
			{
				editorContent.InlineTagShortcuts.Resources.Remove(tag);
				refreshList();
			}
		}

		private void refreshList()
		{
			tagList.DataSource = editorContent.InlineTagShortcuts.Resources.OfType<TagShortcutViewModel>().ToList();
		}
	}
}
