using System;
using System.Windows.Forms;
using RentaZo.Common.LightResources.KeyboardShortcuts;

namespace RentaZo.ApplicationFramework
{
    /// <summary>
    /// The shortcut list of EditKeyboardShortcutsForm: shows the commands with their shortcut keys
    /// and lets the user remove assignments. Written from its one caller (CommandShortcuts, ShortcutsChanged).
    /// </summary>
    public class CustomizeKeyboardShortcutsControl : UserControl
    {
        private CommandShortcutList commandShortcuts;
        private CommandShortcutListView view;
        private DataGridView grid;
        private Button btnRemove;

        public event EventHandler ShortcutsChanged;

        public CustomizeKeyboardShortcutsControl()
        {
            this.grid = new DataGridView();
            this.btnRemove = new Button();
            this.SuspendLayout();
            this.grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.grid.Location = new System.Drawing.Point(0, 0);
            this.grid.Size = new System.Drawing.Size(608, 346);
            this.grid.Name = "grid";
            this.grid.ReadOnly = true;
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.btnRemove.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnRemove.Location = new System.Drawing.Point(508, 352);
            this.btnRemove.Size = new System.Drawing.Size(100, 23);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Text = "Remove";
            this.btnRemove.Click += new EventHandler(this.btnRemove_Click);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.btnRemove);
            this.Size = new System.Drawing.Size(608, 380);
            this.ResumeLayout(false);
        }

        // the edited list; reading it writes the rows shown back into the list
        public CommandShortcutList CommandShortcuts
        {
            get
            {
                if (this.commandShortcuts != null)
                {
                    this.view.GetCommandShortcutList(this.commandShortcuts);
                }
                return this.commandShortcuts;
            }
            set
            {
                this.commandShortcuts = value;
                this.view = value == null ? new CommandShortcutListView() : new CommandShortcutListView(value);
                this.grid.DataSource = this.view;
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (this.view == null || this.grid.SelectedRows.Count == 0)
            {
                return;
            }
            foreach (DataGridViewRow row in this.grid.SelectedRows)
            {
                this.view.Remove((CommandShortcutListViewItem)row.DataBoundItem);
            }
            this.ShortcutsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
