/*
 * Adds shared WinForms behaviour to the plug-in's grids, dialogs and language combos.
 * set_check_data_grid_view attaches handlers so that a checkbox column header toggles every
 * editable row, single checkbox cells toggle on click, and combo cells enter edit mode on a click
 * or on F2. add_combo_one_click and add_common_key_press_event attach single behaviours to other
 * grids and forms. set_lang_list_for_combo builds a combo's data source from ModuleConstants, and
 * set_item_index_by_lang and swap_lang_combo then select within that list. The selection helpers
 * read only the first entry of SelectedCells.
 */
using RentaZo.TexTraMT;

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.TexTraMT
{
    public static class ModuleControl
    {
        /// <summary>
        /// TexTra MemoQ用のデータグリッドビューの動作を構築する
        /// </summary>
        /// <param name="grid"></param>
        public static void set_check_data_grid_view(DataGridView grid)
        {
            // Handlers are added and never removed. Calling this twice on one grid makes each
            // checkbox click toggle twice and cancel out, so call it once per grid.
            grid.CellClick += check_all_check_cell;
            grid.KeyDown += keydown_on_combo;
            grid.KeyUp += keyup_on_combo;
            // Each CellClick handler returns early unless the column is of its own type, so their
            // order does not matter.
            grid.CellClick += open_combo_in_grid;

            // Only columns present at this call get the tooltip; columns added later do not.
            foreach (DataGridViewColumn col in grid.Columns)
            {
                if (col is DataGridViewCheckBoxColumn)
                {
                    col.ToolTipText = ModuleUtils.get_message(801);
                }
            }
        }

        /// <summary>
        /// データグリッド上のコンボ列をクリックしたタイミングで、ドロップダウンを表示する設定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void open_combo_in_grid(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView grid = (DataGridView)sender;
            // The column index is checked before indexing Columns because clicks on the row header
            // arrive with -1.
            if (e.ColumnIndex < 0) return;
            DataGridViewColumn col = grid.Columns[e.ColumnIndex];
            if (!(col is DataGridViewComboBoxColumn)) return;
            if (e.RowIndex < 0) return;
            if (grid.Rows[e.RowIndex].Cells[e.ColumnIndex].ReadOnly) return;
            // BeginEdit(true) enters edit mode with the contents selected, so a single click opens
            // the cell for editing.
            grid.BeginEdit(true);
        }

        /// <summary>
        /// Opens the grid's combo cells on the first click (once, whatever set the grid up before).
        /// </summary>
        public static void add_combo_one_click(DataGridView grid)
        {
            // Removing a handler that was never attached does nothing, so this remove-then-add
            // pair always leaves exactly one subscription.
            grid.CellClick -= open_combo_in_grid;
            grid.CellClick += open_combo_in_grid;
        }

        /// <summary>
        /// The plug-in's dialogs' common keys: Esc closes the form.
        /// </summary>
        public static void add_common_key_press_event(Form form)
        {
            // KeyPreview lets the form see Esc before the focused control does. Each call adds
            // another handler.
            form.KeyPreview = true;
            form.KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.Escape)
                    form.Close();
            };
        }

        /// <summary>
        /// TexTraMemoQでカスタムしたチェック機能の動作を記述
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void check_all_check_cell(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView grid = (DataGridView)sender;
            if (e.ColumnIndex < 0) return;
            if (!(grid.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn)) return;
            // A click on the column header (row -1) acts on the whole column.
            if (e.RowIndex < 0)
            {
                //ヘッダならすべてをチェック、アンチェックのトグルに
                bool bool_checked = false; //ひとつでも未チェック列があるか
                // First pass: if any editable, non-new row holds a value that is not true (null,
                // false or a non-bool), the column counts as not fully checked. E.g. values true,
                // null, true set bool_checked, and the second pass checks all three. A column that
                // is all true gets cleared.
                foreach (DataGridViewRow row in grid.Rows)
                {
                    if (row.IsNewRow) continue;
                    var cell = row.Cells[e.ColumnIndex];
                    if (cell.ReadOnly) continue;
                    if (!(cell.Value is bool && (bool)cell.Value))
                    {
                        bool_checked = true;
                        break;
                    }
                }

                var cell_current = grid.CurrentCell;
                // Clearing CurrentCell ends any edit on the current cell, so that cell shows the
                // new value like the others. The previous current cell is restored afterwards.
                grid.CurrentCell = null;

                foreach (DataGridViewRow row in grid.Rows)
                {
                    if (row.IsNewRow) continue;
                    var cell = row.Cells[e.ColumnIndex];
                    if (cell.ReadOnly) continue;//読み取り専用のセルは除く
                    cell.Value = bool_checked;
                }

                grid.CurrentCell = cell_current;

                return;
            }

            // The cast holds because only checkbox columns get this far.
            DataGridViewCheckBoxCell chkl = (DataGridViewCheckBoxCell)grid.Rows[e.RowIndex].Cells[e.ColumnIndex];

            if (chkl.ReadOnly) return; ;

            bool obj_checked = false;
            // The value is read through its string form. null becomes "", which fails to parse, so
            // an unset cell counts as unchecked and the click sets it to true. A value of true
            // flips to false.
            bool.TryParse(chkl.Value != null ? chkl.Value.ToString() : "", out obj_checked);
            chkl.Value = !obj_checked;
        }

        /// <summary>
        /// TexTraMemoQでカスタムしたコンボボックスの動作を記述。ファンクションキーでコンボボックスに入るケース
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void keydown_on_combo(object sender, KeyEventArgs e)
        {
            DataGridView grid = (DataGridView)sender;

            if (e.KeyCode != Keys.F2) return;
            var cell_selected = ModuleControl.get_selected_cell(grid);
            if (cell_selected == null) return;
            if (cell_selected.RowIndex < 0) return;
        }

        /// <summary>
        /// TexTraMemoQでカスタムしたコンボボックスの動作を記述。ファンクションキーでコンボボックスに入るケース
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void keyup_on_combo(object sender, KeyEventArgs e)
        {
            DataGridView grid = (DataGridView)sender;

            if (e.KeyCode != Keys.F2) return;
            var cell_selected = ModuleControl.get_selected_cell(grid);
            if (cell_selected == null) return;
            if (cell_selected.RowIndex < 0) return;
            // Only combo cells react. Setting Handled stops the grid's own F2 handling.
            if (!(cell_selected is DataGridViewComboBoxCell)) return; ;

            e.Handled = true;
            // BeginEdit(false) leaves the text unselected. If the cell cannot enter edit mode,
            // nothing more happens.
            if (!grid.BeginEdit(false)) return;

            //毎回テキストボックスのキャレットが先頭に行く問題を部分的に解決
            //ドロップダウンが解除されるたびに、BeginEditが解除されるため。
            ((DataGridViewComboBoxEditingControl)grid.EditingControl).DroppedDown = true;

        }

        /// <summary>
        /// 通常選択されているセルが1つだけなので、これを返す
        /// </summary>
        /// <param name="grid"></param>
        /// <returns></returns>
        public static DataGridViewCell get_selected_cell(DataGridView grid)
        {
            // Returns only SelectedCells[0], whatever else is selected, and null when nothing is
            // selected.
            if (grid.SelectedCells.Count == 0) return null;
            var row = grid.Rows[grid.SelectedCells[0].RowIndex];
            if (row.Index < 0) return null;
            return grid.SelectedCells[0];
        }

        /// <summary>
        /// コンボボックスで選択する言語のリストを構築し、初期選択言語を指定する
        /// </summary>
        /// <param name="combo_box"></param>
        /// <param name="selected_lang"></param>
        /// <param name="insert_blank"></param>
        internal static void set_lang_list_for_combo(ComboBox combo_box, ModuleConstants.Language selected_lang = ModuleConstants.Language.none, bool insert_blank = false, List<ModuleConstants.Language> list_language = null)
        {
            // Builds the items in three layers: an optional none entry, then the LANGUAGE_FOR_ORG
            // languages in enum order, then every other defined language sorted by display name.
            // E.g. with insert_blank false and no filter, the list starts ja, en, cn, tw and
            // continues alphabetically by localized name.
            List<ModuleBean.ComboItem> list_fix = new List<ModuleBean.ComboItem>();
            List<ModuleConstants.Language> list_lang_sup = new List<ModuleConstants.Language>();
            //設定値として存在する場合は、先に入れておく
            if (insert_blank)
            {
                // The blank item uses get_lang_name's default text for none.
                list_fix.Add(new ModuleBean.ComboItem(ModuleConstants.Language.none, ModuleConstants.get_lang_name(ModuleConstants.Language.none)));
            }
            foreach (ModuleConstants.Language lang in Enum.GetValues(typeof(ModuleConstants.Language)))
            {
                //原文として存在する言語はリストの先頭に固定する
                if (ModuleConstants.LANGUAGE_FOR_ORG.Contains(lang))
                {
                    list_lang_sup.Add(lang);
                    list_fix.Add(new ModuleBean.ComboItem(lang, ModuleConstants.get_lang_name(lang)));
                }
            }

            var numeric_items = new List<ModuleBean.ComboItem>();
            //原文になり得ない言語はリストの後ろに並べる
            foreach (ModuleConstants.Language lang in Enum.GetValues(typeof(ModuleConstants.Language)))
            {
                // none is excluded here, so it appears only when insert_blank added it.
                if (!list_lang_sup.Contains(lang) && lang != ModuleConstants.Language.none)
                {
                    numeric_items.Add(new ModuleBean.ComboItem(lang, ModuleConstants.get_lang_name(lang)));
                }
            }
            //名前順で並び替え
            numeric_items.Sort(new ComboNameComparer());

            List<ModuleBean.ComboItem> list_combo_item = new List<ModuleBean.ComboItem>();
            list_combo_item.AddRange(list_fix);
            list_combo_item.AddRange(numeric_items);

            var list_filtered = new List<ModuleBean.ComboItem>();
            // The filter keeps the built order and drops any language not in list_language. The
            // dictionary makes membership checks constant-time and makes duplicates harmless. E.g.
            // list_language {fr, ja} gives [ja, fr], and a blank item survives only when none is
            // in list_language.
            if (list_language != null)
            {
                Dictionary<ModuleConstants.Language, string> dit_lang = new Dictionary<ModuleConstants.Language, string>();
                foreach (var str in list_language)
                {
                    dit_lang[str] = null;
                }
                foreach (var x in list_combo_item)
                {
                    if (dit_lang.ContainsKey((ModuleConstants.Language)x.id))
                    {
                        list_filtered.Add(x);
                    }
                }
            }
            else
            {
                list_filtered.AddRange(list_combo_item);
            }

            combo_box.DataSource = list_filtered;
            // When selected_lang is none, no selection is made here.
            if (selected_lang != ModuleConstants.Language.none)
            {
                set_item_index_by_lang(combo_box, selected_lang);
            }
        }

        /// <summary>
        /// 指定した言語を選択した状態にする
        /// </summary>
        /// <param name="language"></param>
        internal static void set_item_index_by_lang(ComboBox combo_box, ModuleConstants.Language language)
        {
            // Walks the data source in order and assumes it is a list of ComboItem, as
            // set_lang_list_for_combo binds it. A position there equals the same position in
            // Items. A language not in the list leaves the selection unchanged.
            var index = 0;
            foreach (ModuleBean.ComboItem item in (IList)combo_box.DataSource)
            {
                if ((ModuleConstants.Language)item.id == language)
                {
                    // The Items count check keeps SelectedIndex in range.
                    if (combo_box.Items.Count > index)
                    {
                        combo_box.SelectedIndex = index;
                    }
                    return;
                }
                index++;
            }
        }

        /// <summary>
        /// 2つのコンボボックスの言語を交換する
        /// </summary>
        /// <param name="combo1"></param>
        /// <param name="combo2"></param>
        public static void swap_lang_combo(ComboBoxLanguage combo1, ComboBoxLanguage combo2)
        {
            // Both languages are read before either combo changes, so the second assignment uses
            // the original value.
            var lang1 = combo1.SelectedLanguage;
            var lang2 = combo2.SelectedLanguage;
            //コンボ同士のリストが相手に対応していない場合は処理を終了する
            if (!combo1.contain_language(lang2) || !combo2.contain_language(lang1))
            {
                // If either combo cannot show the other's language, a warning appears and neither
                // combo changes.
                MessageBox.Show(ModuleUtils.get_message(802), ModuleUtils.get_message(803), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            combo1.SelectedLanguage = lang2;
            combo2.SelectedLanguage = lang1;
        }

        /// <summary>
        /// 選択されている行を返す、存在しない場合はnull
        /// </summary>
        /// <param name="grid"></param>
        /// <returns></returns>
        public static DataGridViewRow get_selected_row(DataGridView grid)
        {
            DataGridViewRow row = null;
            // Delegates with allow_new_row false, so a selected new-row placeholder returns null.
            get_selected_row(grid, ref row);
            return row;
        }

        /// <summary>
        /// 選択されている行をrowに入れて返す、存在しない場合はfalse
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="row"></param>
        /// <param name="allow_new_row">新規行を選択されていると評価するか</param>
        /// <returns></returns>
        public static bool get_selected_row(DataGridView grid, ref DataGridViewRow row, bool allow_new_row = false)
        {
            // row is reset first, so every false return leaves it null.
            row = null;
            if (grid.SelectedCells.Count == 0) return false;
            var index = grid.SelectedCells[0].RowIndex;
            // A row index of -1 counts as no selection.
            if (index < 0) return false;
            var row_get = grid.Rows[grid.SelectedCells[0].RowIndex];
            if (!allow_new_row && row_get.IsNewRow) return false;//新規行を判定外と評価する場合はfalse

            row = row_get;
            return true;
        }

        /// <summary>
        /// 名称の昇順でソートするための比較処理
        /// </summary>
        private class ComboNameComparer : IComparer<ModuleBean.ComboItem>
        {
            public int Compare(ModuleBean.ComboItem x, ModuleBean.ComboItem y)
            {
                // string.CompareTo uses the current culture, so the order of the localized names
                // depends on the running culture.
                return x.text.CompareTo(y.text);
            }
        }
    }
}
