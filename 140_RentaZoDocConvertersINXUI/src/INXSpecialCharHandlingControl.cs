/*
 * Shows a grid of special characters, each with a combo box choosing what to do with that
 * character, and turns the user's choices back into a SpecialCharList. The constructor binds the
 * action column to a localized list of the three actions and binds the grid to the shared
 * dataSource list. InitializeCharList or LoadCharList must fill that list before
 * SpecialCharActions is read. The getter then matches each row to the default definitions by
 * localized name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using RentaZo.DocConverters.INX;
using System.Reflection;

namespace RentaZo.DocConverters.INX.UI
{
    public partial class INXSpecialCharHandlingControl : UserControl
    {
        /// <summary>
        /// Rows shown by the grid: filled by LoadCharList and read back by SpecialCharActions.
        /// </summary>
        BindingList<CharActionBindingItem> dataSource = new BindingList<CharActionBindingItem>();

        public INXSpecialCharHandlingControl()
        {
            InitializeComponent();
            ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            // The columns are already defined with DataPropertyName values, so auto-generation is
            // turned off to keep the grid from adding a second set of columns.
            dgvSplChars.AutoGenerateColumns = false;

            // Localize now
            List<string> localizedActions = SpecialCharList.GetPossibleActionStrings();

            // This code assumes GetPossibleActionStrings returns at least three entries in the
            // order ignore, itag, segbreak; a shorter list makes the indexing throw.
            BindingList<ActionEnumBindingItem> actionEnumList = new BindingList<ActionEnumBindingItem>()
            {
                new ActionEnumBindingItem()
                {
                    Action = SpecialCharList.SpclCharActions.ignore,
                    ActionName = localizedActions[0]
                },
                new ActionEnumBindingItem()
                {
                    Action = SpecialCharList.SpclCharActions.itag,
                    ActionName = localizedActions[1]
                },
                new ActionEnumBindingItem()
                {
                    Action = SpecialCharList.SpclCharActions.segbreak,
                    ActionName = localizedActions[2]
                }
            };

            // Each combo cell displays ActionName but stores the matching enum value in the row
            // item's Action property.
            colAction.DataSource = actionEnumList;
            colAction.DisplayMember = "ActionName";
            colAction.ValueMember = "Action";
            colAction.DataPropertyName = "Action";

            dgvSplChars.DataSource = dataSource;

        }

        public void InitializeCharList()
        {
            List<CharAction> defaultCharActions = SpecialCharList.GetDefaultCharActions();

            LoadCharList(defaultCharActions);
        }

        public void LoadCharList(List<CharAction> defaultcharactions)
        {
            // Clearing first means repeated loads replace the rows rather than appending to them.
            dataSource.Clear();

            // Go through the list and load each char-action pair into the grid.
            foreach (CharAction a in defaultcharactions)
            {
                dataSource.Add(new CharActionBindingItem()
                {
                    CharName = a.LocalizedName,
                    Action = a.Action
                });
            }
        }

        public SpecialCharList SpecialCharActions
        {
            get
            {
                // With EditOnEnter, a combo choice can still be in edit mode; committing pushes it
                // into the bound row item before the rows are read.
                dgvSplChars.CommitEdit(DataGridViewDataErrorContexts.Commit);

                // A fresh default list is the template: only Action is taken from the grid, while
                // Name and UniVal come from the definitions.
                List<CharAction> defaultcharactions = SpecialCharList.GetDefaultCharActions();

                // Every default entry needs a row with the same localized name, or an exception is
                // thrown. For example, reading this before any LoadCharList call throws whenever
                // the defaults are non-empty.
                for (int i = 0; i < defaultcharactions.Count; ++i)
                {
                    bool found = false;
                    for (int j = 0; j < dataSource.Count; ++j)
                    {
                        // Rows are matched by name, not position, and if names repeat the first
                        // matching row wins.
                        if (dataSource[j].CharName == defaultcharactions[i].LocalizedName)
                        {
                            defaultcharactions[i] = new CharAction(
                                defaultcharactions[i].Name,
                                dataSource[j].Action,
                                defaultcharactions[i].UniVal);

                            found = true;
                            break;
                        }
                    }

                    // There should be no possibility that the order of characters on the list differs from the defs list.
                    if (!found)
                        throw new Exception(
                            "Order of characters on the grid differs from the one in the defs list.");

                }
                SpecialCharList converter = new SpecialCharList();
                converter.LoadFromList(defaultcharactions);
                return converter;
            }
        }

        /// <summary>
        /// Property names must match the "CharName" and "Action" DataPropertyName strings used by
        /// the grid columns.
        /// </summary>
        private class CharActionBindingItem
        {
            public String CharName { get; set; }

            public SpecialCharList.SpclCharActions Action { get; set; }
        }

        // Only used to bind combobox items to actions
        private class ActionEnumBindingItem
        {
            public SpecialCharList.SpclCharActions Action { get; set; }
            public String ActionName { get; set; }
        }
    }
}
