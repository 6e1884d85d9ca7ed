using System;
using System.Globalization;
using System.Windows.Forms;
using RentaZo.Controls.WPF.KeyboardShortcuts;

namespace RentaZo.Controls
{
	/// <summary>
	/// The Insert symbol dialog: the user types a symbol (the character or its code point as U+XXXX)
	/// and inserts it into the active edit box; opened without an edit box it only carries the
	/// shortcut editor content it was given.
	/// </summary>
	public class InsertSymbolForm : Form
	{
		private readonly IEditableControlEx editable;
		private readonly Action<IEditableControlEx, char> insert;
		private readonly TextBox symbolBox = new TextBox { Dock = DockStyle.Top };

		public InsertSymbolForm(ShortcutEditorViewModel shortcutEditorContent)
		{
			ShortcutEditorContent = shortcutEditorContent;
			Text = "Insert symbol";
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			Controls.Add(symbolBox);
			Controls.Add(ok);
			AcceptButton = ok;
		}

		public InsertSymbolForm(IEditableControlEx editable, Action<IEditableControlEx, char> insert, ShortcutEditorViewModel shortcutEditorContent)
			: this(shortcutEditorContent)
		{
			this.editable = editable;
			this.insert = insert;
			AcceptButton = null;
			var insertButton = new Button { Text = "Insert", Dock = DockStyle.Bottom };
			insertButton.Click += (s, e) => InsertSymbol();
			Controls.Add(insertButton);
			AcceptButton = insertButton;
		}

		public ShortcutEditorViewModel ShortcutEditorContent { get; }

		/// <summary>True when the user changed a shortcut of the content; this dialog assigns none.</summary>
		public bool HasChanges { get; private set; }

		public string GetSymbolDescription(int codePoint)
		{
			return "U+" + codePoint.ToString("X4");
		}

		private void InsertSymbol()
		{
			string text = symbolBox.Text.Trim();
			int codePoint;
			if (text.StartsWith("U+", StringComparison.OrdinalIgnoreCase)
				&& int.TryParse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out codePoint)
				&& codePoint <= char.MaxValue)
				insert(editable, (char)codePoint);
			else if (text.Length == 1)
				insert(editable, text[0]);
		}
	}
}
