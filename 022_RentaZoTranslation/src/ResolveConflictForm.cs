using System;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Translation {
	/// <summary>
	/// The popup of a row's server conflict mark (written from TranslationControl's caller): shows the
	/// local and the server target side by side; each button raises its event for the control to act
	/// on and closes the popup.
	/// </summary>
	public class ResolveConflictForm : Form {
		public event EventHandler KeepLocalVersionClicked;
		public event EventHandler KeepServerVersionClicked;
		public event EventHandler ClearChangeMarksClicked;
		public event EventHandler ResolveErrorsWarningsClicked;

		private readonly Label lblConflict = new Label();

		/// <param name="localTarget">The local version of the target (the caller's order).</param>
		/// <param name="serverTarget">The server version of the target.</param>
		public ResolveConflictForm(LanguagePair languages, Segment localTarget, Segment serverTarget, TagDefinition tagDefinition) {
			Name = "ResolveConflictForm";
			Text = "Resolve conflict";
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			Size = new Size(480, 260);

			var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 4 };
			table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
			table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
			table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			table.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
			table.RowStyles.Add(new RowStyle(SizeType.AutoSize));

			lblConflict.Name = "lblConflict";
			lblConflict.AutoSize = true;
			table.Controls.Add(lblConflict, 0, 0);
			table.SetColumnSpan(lblConflict, 2);
			table.Controls.Add(new Label { Name = "lblLocal", Text = "Local version (" + languages.Target?.LangCode + ")", AutoSize = true }, 0, 1);
			table.Controls.Add(new Label { Name = "lblServer", Text = "Server version (" + languages.Target?.LangCode + ")", AutoSize = true }, 1, 1);
			table.Controls.Add(targetBox(localTarget), 0, 2);
			table.Controls.Add(targetBox(serverTarget), 1, 2);

			var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true };
			buttons.Controls.Add(button("btnKeepLocal", "Keep local version", () => KeepLocalVersionClicked));
			buttons.Controls.Add(button("btnKeepServer", "Keep server version", () => KeepServerVersionClicked));
			buttons.Controls.Add(button("btnClearChangeMarks", "Clear change marks", () => ClearChangeMarksClicked));
			buttons.Controls.Add(button("btnResolveErrorsWarnings", "Review all changes", () => ResolveErrorsWarningsClicked));
			table.Controls.Add(buttons, 0, 3);
			table.SetColumnSpan(buttons, 2);
			Controls.Add(table);

			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// Names the conflict: a client/server conflict (the local edit was rejected by the server) or a
		/// server conflict (the server's update was rejected locally).
		/// </summary>
		public void SetConflictType(RowDecorationImpl.RowChangeMarks changeMark) {
			lblConflict.Text = changeMark == RowDecorationImpl.RowChangeMarks.ClientServerConflict
				? "The server rejected your change of this segment."
				: "The server's change of this segment conflicts with yours.";
		}

		private static TextBox targetBox(Segment target) {
			return new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical, Text = target == null ? "" : target.FinalPlainText };
		}

		private Button button(string name, string text, Func<EventHandler> handler) {
			var b = new Button { Name = name, Text = text, AutoSize = true };
			b.Click += (s, a) => {
				handler()?.Invoke(this, EventArgs.Empty);
				Close();
			};
			return b;
		}
	}
}
