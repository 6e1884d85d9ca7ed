/*
 * A list control shows memories in a grid bound to a BindingSource of UIMemory wrappers, whose
 * Lookup and Update checkbox properties read and write the shared ProjectSettings directly.
 * SetMemories fills the list, and grid edits and menu or button clicks hand create, edit, delete
 * and import requests to Delegate. Its results are then added to, updated in or removed from the
 * binding source. Settings must be assigned before SetMemories or AddMemory, because each UIMemory
 * reads it. Delegate must be assigned before any user action reaches a handler.
 */
using RentaZo.FenneVia.Core;
using RentaZo.FenneVia.Core.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.FenneVia.UI.Views
{
    public partial class MemoryListView : UserControl
    {
        /// <summary>
        /// Receives the requests to create, edit, delete and import memories; its return values
        /// decide whether rows are added, replaced or removed.
        /// </summary>
        public IMemoryListViewDelegate Delegate;

        /// <summary>
        /// Holds the lookup selection and the single update target that the UIMemory rows read and
        /// change.
        /// </summary>
        public RentaZo.FenneVia.Core.ProjectSettings Settings;

        // 0 = no sorting, 1 = sort asc, 2 = sort desc
        private int _sort;

        public MemoryListView()
        {
            // The grid is created here, so this must run before the handlers below are attached to
            // it.
            InitializeComponent();

            dgv_Memories.CurrentCellDirtyStateChanged += Dgv_Memories_CurrentCellDirtyStateChanged;
            dgv_Memories.CellEndEdit += Dgv_Memories_CellEndEdit;
            dgv_Memories.CellMouseDown += Dgv_Memories_CellMouseDown;
            dgv_Memories.ColumnHeaderMouseClick += Dgv_Memories_ColumnHeaderMouseClick;
        }

        /// <summary>
        /// With the flag set, a memory is kept only if it is selected or is the update target, and
        /// its row carries a copy holding just Id and Name.
        /// </summary>
        public void SetMemories(List<Memory> memories, bool obfuscate)
        {
            var uiMemories = new List<UIMemory>();

            foreach (var memory in memories)
            {
                if (!obfuscate || Settings.IsSelected(memory.Id) || Settings.UpdateMemory == memory.Id)
                {
                    uiMemories.Add(new UIMemory(Settings, memory, UIMemoryListBindingSource, obfuscate));
                }
            }

            // sync selected memory uids with actually selected ones
            // for example, this happens when memory list was added from xliff, where we do not save memory uids, but save names,
            // therefore another mt entry from our side assumes it was not enabled.
            var selectedMemories = new List<long>();
            foreach (var ui in uiMemories)
            {
                if (ui.Lookup)
                {
                    selectedMemories.Add(ui.Memory.Id);
                }
            }
            // Replaces the stored selection with the ids whose Lookup returned true for the rows
            // just built.
            Settings.UpdateSelectedMemories(selectedMemories);

            // update grid
            UIMemoryListBindingSource.RaiseListChangedEvents = false;
            // List-change events stay off during the refill, so the grid redraws once on
            // ResetBindings instead of once per added item.
            UIMemoryListBindingSource.Clear();
            foreach (var uiMemory in uiMemories)
            {
                UIMemoryListBindingSource.Add(uiMemory);
            }
            UIMemoryListBindingSource.RaiseListChangedEvents = true;
            UIMemoryListBindingSource.ResetBindings(false);
        }

        private int AddMemory(Memory memory)
        {
            // The index that Add returns is used by callers as the grid row index.
            var uiMemory = new UIMemory(Settings, memory, UIMemoryListBindingSource, false);
            return UIMemoryListBindingSource.Add(uiMemory);
        }

        private Memory GetMemoryAt(int index)
        {
            return (UIMemoryListBindingSource[index] as UIMemory).Memory;
        }

        private Memory GetSelectedMemory()
        {
            // Returns null unless exactly one row is selected; MultiSelect is off, so at most one
            // can be.
            if (dgv_Memories.SelectedRows.Count != 1)
            {
                return null;
            }
            var rowIndex = dgv_Memories.SelectedRows[0].Index;
            return GetMemoryAt(rowIndex);
        }

        private void UpdateMemoryAt(int index, Memory memory)
        {
            var uiMemory = UIMemoryListBindingSource[index] as UIMemory;
            uiMemory.Memory = memory;
            // ResetItem makes the grid redraw this row with the replaced Memory.
            UIMemoryListBindingSource.ResetItem(index);
        }

        private void DeleteMemoryAt(int index)
        {
            var uiMemory = UIMemoryListBindingSource[index] as UIMemory;
            // Clears the settings first, so the selection and the update target no longer point at
            // the removed memory id.
            uiMemory.Lookup = false;
            uiMemory.Update = false;
            UIMemoryListBindingSource.RemoveAt(index);
        }

        /// <summary>
        /// Each click on column 0 moves _sort through a cycle. At 0 it sorts by name ascending and
        /// sets 1; at 1 it sorts by name descending and sets 2; at 2 it restores Id order, clears
        /// the glyph and sets 0. The rows are re-added in the new order rather than sorted by the
        /// binding source.
        /// </summary>
        private void Dgv_Memories_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // we only want to sort memory column
            if (e.ColumnIndex != 0)
            {
                return;
            }

            var itemsToSort = UIMemoryListBindingSource.List.Cast<UIMemory>().ToList();
            List<UIMemory> sortedItems = new List<UIMemory>();

            // now perform the actual sorting
            if (_sort == 0)
            {
                sortedItems = itemsToSort.OrderBy(el => el.Memory.Name).ToList();
            }
            else if (_sort == 1)
            {
                sortedItems = itemsToSort.OrderByDescending(el => el.Memory.Name).ToList();
            }
            else if (_sort == 2)
            {
                sortedItems = itemsToSort.OrderBy(el => el.Memory.Id).ToList();
            }
                
            // update binding source
            UIMemoryListBindingSource.Clear();

            foreach (var item in sortedItems)
            {
                UIMemoryListBindingSource.Add(item);
            }

            // update ui
            if (_sort == 0)
            {
                dgv_Memories.Columns["Memory"].HeaderCell.SortGlyphDirection = SortOrder.Ascending;
                _sort = 1;
            }
            else if (_sort == 1)
            {
                dgv_Memories.Columns["Memory"].HeaderCell.SortGlyphDirection = SortOrder.Descending;
                _sort = 2;
            }
            else if (_sort == 2)
            {
                dgv_Memories.Columns["Memory"].HeaderCell.SortGlyphDirection = SortOrder.None;
                _sort = 0;
            }
        }

        private void Dgv_Memories_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Commits a checkbox change at once, so the bound Lookup or Update setter runs on the
            // click instead of waiting until the cell loses focus.
            if (dgv_Memories.CurrentCell.ColumnIndex > 0 && dgv_Memories.IsCurrentCellDirty)
            {
                dgv_Memories.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void Dgv_Memories_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            var dgv = sender as DataGridView;
            // Only edits to the memory column in column 0 are handled here.
            if (dgv.CurrentCell == null || dgv.CurrentCell.ColumnIndex > 0)
            {
                return;
            }

            var rowIndex = dgv.CurrentCell.RowIndex;
            var memory = dgv.CurrentCell.Value as Memory;

            // Id 0 marks a placeholder row added by the New memory button. A blank or all-space
            // name removes it, as does a null return from OnNewMemory. Otherwise the created
            // memory replaces the placeholder.
            if (memory.Id == 0)
            {
                var name = memory.Name?.Trim();
                if (string.IsNullOrEmpty(name))
                {
                    memory = null;
                }
                else
                {
                    memory = Delegate.OnNewMemory(name);
                }

                if (memory == null)
                {
                    DeleteMemoryAt(rowIndex);
                }
                else
                {
                    UpdateMemoryAt(rowIndex, memory);
                }
            }
            else
            {
                // An existing memory, with its edited value, is passed on to the delegate.
                Delegate.OnMemoryEdit(memory);
            }
        }

        private void Dgv_Memories_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                var index = e.RowIndex;
                // RowIndex is -1 on the header. Any other row becomes the only selected one, so
                // the context menu actions, which read SelectedRows, act on the row that was
                // right-clicked.
                if (e.RowIndex != -1)
                {
                    dgv_Memories.ClearSelection();
                    dgv_Memories.Rows[index].Selected = true;
                }
            }
        }

        private void importTMXToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnMemoryImport(GetSelectedMemory());
        }

        private void editToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dgv_Memories.SelectedRows.Count != 1)
            {
                return;
            }
            var selectedRow = dgv_Memories.SelectedRows[0];
            // Moves the current cell to the memory column, so CellEndEdit treats the finished edit
            // as a memory edit.
            dgv_Memories.CurrentCell = selectedRow.Cells[0];
            dgv_Memories.BeginEdit(true);
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dgv_Memories.SelectedRows.Count != 1)
            {
                return;
            }
            var rowIndex = dgv_Memories.SelectedRows[0].Index;
            // The row is removed only when the delegate returns true.
            if (Delegate.OnMemoryDelete(GetMemoryAt(rowIndex)))
            {
                DeleteMemoryAt(rowIndex);
            }
        }

        private void btn_NewMemory_Click(object sender, EventArgs e)
        {
            // Adds a placeholder with Id 0 and opens its name for editing; CellEndEdit then
            // creates the memory or drops the row.
            var rowIndex = AddMemory(new Memory { Id = 0 });
            var row = dgv_Memories.Rows[rowIndex];
            row.Selected = true;
            dgv_Memories.CurrentCell = row.Cells[0];
            dgv_Memories.BeginEdit(true);
        }

        private void btn_ImportMemory_Click(object sender, EventArgs e)
        {
            // current memory for import
            var memory = GetSelectedMemory();

            // show/hide context menu item if is current is null
            ImportFileMenuStrip.Items[0].Visible = memory != null;

            // if memory is not null, then set its title as context menu item's
            if (memory != null)
            {
                // Items[0] is the menu entry for importing into the selected memory. When no
                // single memory is selected, it is hidden and only the create option shows.
                ImportFileMenuStrip.Items[0].Text = $"Import into \"{memory.Name}\"";
            }

            // show context menu
            var p = new System.Drawing.Point(0, btn_ImportMemory.Height);
            // Opens the menu just below the button's bottom edge.
            ImportFileMenuStrip.Show(btn_ImportMemory, p);
        }

        private void importIntosToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnMemoryImport(GetSelectedMemory());
        }

        private void createMemoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnMemoryImport();
        }

        private void btn_MyMemoryImport_Click(object sender, EventArgs e)
        {
            var memory = Delegate.OnMyMemoryImport();
            if (memory != null)
            {
                AddMemory(memory);
            }
        }

        /// <summary>
        /// A null memory means the file should create a new memory. Only then is the returned
        /// memory added as a row. An import into an existing memory leaves the list unchanged.
        /// </summary>
        private void OnMemoryImport(Memory memory = null)
        {
            if (ImportFileDialog.ShowDialog() == DialogResult.OK)
            {
                var newMemory = Delegate.OnMemoryImport(ImportFileDialog.FileName, memory);
                if (memory == null && newMemory != null)
                {
                    AddMemory(newMemory);
                }
            }
        }
    }

    /// <summary>
    /// Wraps a Memory as a grid row. Its Lookup and Update properties are not stored in the wrapper
    /// but in the shared ProjectSettings, keyed by Memory.Id.
    /// </summary>
    internal class UIMemory
    {
        private readonly ProjectSettings settings;
        /// <summary>
        /// Kept so that a change to Update can refresh every row.
        /// </summary>
        private readonly BindingSource collection;

        public UIMemory(ProjectSettings settings, Memory memory, BindingSource collection, bool obfuscated)
        {
            this.collection = collection;
            this.settings = settings;
            Memory = obfuscated ? Obfuscate(memory) : memory;
        }

        public bool Lookup
        {
            get => settings.IsSelected(Memory.Id);
            set
            {
                if (value)
                {
                    settings.Select(Memory.Id);
                }
                else
                {
                    settings.Deselect(Memory.Id);
                }
            }
        }

        public bool Update
        {
            // The > 0 check keeps a placeholder with Id 0 from showing as the update target when
            // UpdateMemory is 0.
            get => settings.UpdateMemory > 0 && settings.UpdateMemory == Memory.Id;
            set
            {
                // Only one memory can be the update target. Setting it here replaces any previous
                // one. Clearing it resets UpdateMemory to 0 only if this memory was the target.
                if (value)
                {
                    settings.UpdateMemory = Memory.Id;
                }
                else if (settings.UpdateMemory == Memory.Id)
                {
                    settings.UpdateMemory = 0;
                }

                // Refreshes all rows, so the checkbox of the previously targeted memory is cleared
                // as well.
                collection.ResetBindings(false);
            }
        }

        public Memory Memory { get; set; }

        /// <summary>
        /// The copy keeps only Id and Name; every other Memory property is left at its default.
        /// </summary>
        private static Memory Obfuscate(Memory original)
        {
            var memory = new Memory();
            memory.Id = original.Id;
            memory.Name = original.Name;
            return memory;
        }
    }

    /// <summary>
    /// The designer binds the grid to this type, so the columns map to the UIMemory properties
    /// Memory, Lookup and Update.
    /// </summary>
    internal class UIMemoryList : System.ComponentModel.BindingList<UIMemory>
    {
    }
}
