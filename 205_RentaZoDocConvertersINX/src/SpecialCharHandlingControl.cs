/*
 * Shows a grid of special characters, each with a drop-down to pick one of three handling actions,
 * and turns the choices back into a SpecialCharList. Rows come from InitializeCharList (defaults)
 * or LoadCharList and are kept in the dataSource binding list, which the grid edits in place.
 * Reading SpecialCharActions first commits any pending cell edit, then matches rows to the default
 * characters by localized name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Bridarix.Utils;
using Bridarix.Utils.GUI;
using RentaZo.Common.Localizer;

namespace RentaZo.DocConverters.INX
{
    [RentaZoLocalized()]
    public class SpecialCharHandlingControl : System.Windows.Forms.UserControl
    {
        private class CharActionBindingItem
        {
            public String CharName { get; set; }
            public SpecialCharList.SpclCharActions Action { get; set; }
        }

        public SpecialCharHandlingControl()
        {
            InitializeComponent();

            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            // Only the designer columns appear; each binds to a row property through its
            // DataPropertyName.
            dgvSplChars.AutoGenerateColumns = false;

            var items = SpecialCharList.GetPossibleActionStrings ();
            // Display strings pair with enum values by index, so GetPossibleActionStrings must
            // return at least three entries in the order ignore, itag, segbreak.
            var actionColList = new System.ComponentModel.BindingList<ActionEnumBindingItem>{
                new ActionEnumBindingItem { Action = SpecialCharList.SpclCharActions.ignore, ActionName = items[0] }, 
                new ActionEnumBindingItem { Action = SpecialCharList.SpclCharActions.itag, ActionName = items[1] }, 
                new ActionEnumBindingItem { Action = SpecialCharList.SpclCharActions.segbreak, ActionName = items[2] } };
            // The combo shows ActionName but stores the enum in the row's Action property, so
            // edits write straight back to the bound item.
            colAction.DataSource = actionColList;
            colAction.DisplayMember = "ActionName";
            colAction.ValueMember = "Action";
            colAction.DataPropertyName = "Action";

            // Field initializers run before this body, so dataSource is already a live, empty list
            // here.
            dgvSplChars.DataSource = dataSource;
        }

        private System.ComponentModel.BindingList<CharActionBindingItem> dataSource = new System.ComponentModel.BindingList<CharActionBindingItem>();

        private class ActionEnumBindingItem
        {
            public SpecialCharList.SpclCharActions Action { get; set; }
            public String ActionName { get; set; }
        }

        public void InitializeCharList()
        {
            List<CharAction> defaultcharactions = SpecialCharList.GetDefaultCharActions();

            LoadCharList(defaultcharactions);
        }

        public void LoadCharList(List<CharAction> defaultcharactions)
        {
            // Clearing first makes each load replace the rows rather than append; an empty input
            // leaves an empty grid.
            dataSource.Clear();
            foreach (CharAction charaction in defaultcharactions)
            {
                dataSource.Add(new CharActionBindingItem () { CharName = charaction.LocalizedName, Action = charaction.Action });
            }
        }

        public SpecialCharList SpecialCharActions
        {
            get
            {
                // Without this, a drop-down change still in edit mode would not yet be in
                // dataSource and would be lost.
                dgvSplChars.CommitEdit(System.Windows.Forms.DataGridViewDataErrorContexts.Commit);
                List<CharAction> enumcharacters = SpecialCharList.GetDefaultCharActions();
                // Each default character takes the action of the first row with an equal localized
                // name; rows whose names are not among the defaults are ignored.
                for (int i = 0; i < enumcharacters.Count; i++)
                {
                    bool found = false;
                    for (int j = 0; j < dataSource.Count; j++)
                    {
                        if (dataSource[j].CharName == enumcharacters[i].LocalizedName)
                        {
                            // Name and UniVal come from the default entry; only the action comes
                            // from the grid.
                            enumcharacters[i] = new CharAction(enumcharacters[i].Name, dataSource[j].Action, enumcharacters[i].UniVal);
                            found = true;
                            break;
                        }
                    }
                    // A default character with no matching row, for example after loading a
                    // shorter list, makes the getter throw.
                    if (!found) { throw new Exception("Order of characters on the grid differs from the one in the defs list."); }
                }

                SpecialCharList spcllist = new SpecialCharList();
                spcllist.LoadFromList(enumcharacters);
                return spcllist;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // An ArgumentOutOfRangeException from base disposal is caught and dropped, so Dispose
            // still returns normally.
            try
            {
                base.Dispose(disposing);
            }
            catch (System.ArgumentOutOfRangeException) {}
        }

        #region Component Designer generated code

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.dgvSplChars = new System.Windows.Forms.DataGridView();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAction = new System.Windows.Forms.DataGridViewComboBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSplChars)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvSplChars
            // 
            this.dgvSplChars.AllowUserToAddRows = false;
            this.dgvSplChars.AllowUserToDeleteRows = false;
            this.dgvSplChars.AllowUserToResizeRows = false;
            this.dgvSplChars.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvSplChars.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvSplChars.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colName,
            this.colAction});
            this.dgvSplChars.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvSplChars.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvSplChars.GridColor = System.Drawing.Color.Lavender;
            this.dgvSplChars.Location = new System.Drawing.Point(0, 0);
            this.dgvSplChars.MultiSelect = false;
            this.dgvSplChars.Name = "dgvSplChars";
            this.dgvSplChars.RowHeadersVisible = false;
            this.dgvSplChars.Size = new System.Drawing.Size(323, 144);
            this.dgvSplChars.TabIndex = 0;
            // 
            // colName
            // 
            this.colName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colName.DataPropertyName = "CharName";
            this.colName.HeaderText = "Character";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            // 
            // colAction
            // 
            this.colAction.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colAction.DataPropertyName = "Action";
            this.colAction.HeaderText = "Action";
            this.colAction.Name = "colAction";
            // 
            // SpecialCharHandlingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgvSplChars);
            this.Name = "SpecialCharHandlingControl";
            this.Size = new System.Drawing.Size(323, 144);
            ((System.ComponentModel.ISupportInitialize)(this.dgvSplChars)).EndInit();
            this.ResumeLayout(false);

        }
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGridView dgvSplChars;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewComboBoxColumn colAction;

        #endregion
    }
}
