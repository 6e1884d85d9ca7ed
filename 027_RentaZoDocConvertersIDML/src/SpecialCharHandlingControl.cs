/*
 * Shows a grid of special characters, each with a combo box for choosing an action, and turns
 * those choices back into a SpecialCharList. The constructor binds the combo column to the three
 * action items and the grid to the dataSource list. InitializeCharList or LoadCharList then fill
 * that list, and the SpecialCharActions getter reads the user's choices back by matching each
 * row's name against the defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using Bridarix.Utils.GUI;
using RentaZo.Common.Localizer;

namespace RentaZo.DocConverters.IDML
{
    [RentaZoLocalized]
    public partial class SpecialCharHandlingControl : UserControl
    {
        public SpecialCharHandlingControl()
        {
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            
            dgvSplChars.AutoGenerateColumns = false;
            // Entries 0 to 2 are paired with ignore, itag and segbreak in that order, so the list
            // needs at least three strings or indexing throws.
            List<string> actionnames = SpecialCharList.GetPossibleActionStrings();
            BindingList<ActionEnumBindingItem> actioneums = new BindingList<ActionEnumBindingItem>
            {
                new ActionEnumBindingItem{Action = SpecialCharList.SpclCharActions.ignore, ActionName = actionnames[0]},
                new ActionEnumBindingItem{Action = SpecialCharList.SpclCharActions.itag, ActionName = actionnames[1]},
                new ActionEnumBindingItem{Action = SpecialCharList.SpclCharActions.segbreak, ActionName = actionnames[2]}
            };
            // The combo shows ActionName but stores the enum Action, so the cell value has the
            // same type as CharActionBindingItem.Action.
            colAction.DataSource = actioneums;
            colAction.DisplayMember = "ActionName";
            colAction.ValueMember = "Action";
  
            colAction.DataPropertyName = "Action";

            // The field initializer has already created dataSource, and later Clear and Add calls
            // update the grid through BindingList notifications.
            dgvSplChars.DataSource = dataSource;
        }

        class CharActionBindingItem
        {
            public string CharName { get; set; }
            public SpecialCharList.SpclCharActions Action { get; set; }

        }

        class ActionEnumBindingItem
        {
            public SpecialCharList.SpclCharActions Action { get; set; }
            public string ActionName { get; set; }
        }

        BindingList<CharActionBindingItem> dataSource = new BindingList<CharActionBindingItem>();

        public void InitializeCharList()
        {
            List<CharAction> defaults = SpecialCharList.GetDefaultCharActions();
            LoadCharList(defaults);
        }

        public void LoadCharList(List<CharAction> defaultcharactions)
        {
            // Clearing first means a second load replaces the rows instead of appending to them.
            dataSource.Clear();
            foreach (CharAction c in defaultcharactions)
            {
                dataSource.Add(new CharActionBindingItem { CharName = c.LocalizedName, Action = c.Action});
            }

        }

        public SpecialCharList SpecialCharActions
        {
            get
            {
                // With EditOnEnter, a combo cell may still be in edit mode, so committing pushes
                // its value into dataSource before it is read.
                dgvSplChars.CommitEdit(DataGridViewDataErrorContexts.Commit);
                //find the corresponding element in the defaults?
                List<CharAction> defaults = SpecialCharList.GetDefaultCharActions();
                // Name and UniVal come from each default entry and only Action comes from the
                // grid; the first row whose name matches wins. With defaults A and B and only A on
                // the grid, B throws. Grid rows with no matching default are ignored.
                for (int i = 0; i < defaults.Count; i++)
                {
                    bool found = false;
                    for (int j = 0; j < dataSource.Count; j++)
                    {
                        if (dataSource[j].CharName == defaults[i].LocalizedName)
                        {
                            defaults[i] = new CharAction(defaults[i].Name, dataSource[j].Action, defaults[i].UniVal);
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                        throw new Exception("Order of characters on the grid differs from the one in the defs list.");
                }
                SpecialCharList l = new SpecialCharList();
                l.LoadFromList(defaults);
                return l;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // An ArgumentOutOfRangeException from base disposal is caught and discarded.
            try
            {
                base.Dispose(disposing);
            }
            catch (ArgumentOutOfRangeException) { }
        }
    }
}
