/*
 * Provides a drop-down control in which several models can be ticked, and the text box shows a
 * summary of what is ticked. The base combo box keeps a one-pixel native list, and clicks open a
 * separate borderless Dropdown form placed under the control that hosts a checkbox ListView.
 * Ticking a model greys out and unticks the other rows that share its second-column language pair,
 * so at most one model per pair stays ticked. The isDropdownClosed flag on the combo and the
 * dropdownClosed flag on the form track open and closed state. OnClick, OnDeactivate and
 * CloseDropdown keep the two flags in step.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Addins.Common.Utils;

namespace RentaZo.GoogleAdvancedMT
{
    internal class CheckComboBox: ComboBox
	{
		/// <summary>
		/// OwnerDrawVariable with DropDownHeight 1 hides the native list, and DropDown style lets
		/// Text hold the summary string rather than a list entry.
		/// </summary>
		public CheckComboBox()
		{
			base.DrawMode = DrawMode.OwnerDrawVariable;
			base.DropDownHeight = 1;
			base.DropDownStyle = ComboBoxStyle.DropDown;
			this.dropdown = new CheckComboBox.Dropdown(this);
		}

		protected override void OnClick(EventArgs e)
		{
			// A click toggles the form. If OnDeactivate has already closed it, CloseDropdown here
			// does nothing and only the flag flips back.
			bool flag = this.isDropdownClosed;
			if (flag)
			{
				this.DoDropDown();
			}
			else
			{
				this.dropdown.CloseDropdown();
			}
			this.isDropdownClosed = !this.isDropdownClosed;
		}

		protected override void Dispose(bool disposing)
		{
			bool flag = disposing && this.components != null;
			if (flag)
			{
				this.components.Dispose();
			}
			// The dropdown is a separate Form that is not in Controls, so it is not disposed with
			// this control and is disposed here instead.
			if (disposing && this.dropdown != null)
			{
				this.dropdown.Dispose();
			}
			base.Dispose(disposing);
		}

		private void DoDropDown()
		{
			bool flag = !this.dropdown.Visible;
			if (flag)
			{
				Rectangle rectangle = base.RectangleToScreen(base.ClientRectangle);
				this.dropdown.Location = new Point(rectangle.X, rectangle.Y + base.Size.Height);
				// The form height fits every row without scrolling. With 3 rows of 17 px it is
				// 17*3+2 = 53, and an empty list gets a 12 px form.
				int count = this.dropdown.List.Items.Count;
				bool flag2 = count == 0;
				if (flag2)
				{
					this.dropdown.Size = new Size(base.Size.Width, 12);
				}
				else
				{
					this.dropdown.Size = new Size(base.Size.Width, this.dropdown.List.GetItemRect(0).Height * count + 2);
				}
				this.dropdown.Visible = true;
			}
		}

		protected override void OnDropDownClosed(EventArgs e)
		{
			// Only closings raised by CloseDropdown, which passes CCBoxEventArgs, reach
			// DropDownClosed listeners. Closings of the native one-pixel list are dropped.
			bool flag = e is CheckComboBox.Dropdown.CCBoxEventArgs;
			if (flag)
			{
				base.OnDropDownClosed(e);
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			bool flag = e.KeyCode == Keys.Down;
			if (flag)
			{
				// This raises the DropDown event with null arguments but does not call DoDropDown,
				// so the form is not shown.
				this.OnDropDown(null);
			}
			base.OnKeyDown(e);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// Marking every key press handled stops typing from changing Text, which only the
			// checked-item summary should set.
			e.Handled = true;
			base.OnKeyPress(e);
		}

		/// <summary>
		/// Items, CheckedItems and CheckedIndices return the live ListView collections, so changes
		/// to them affect the list directly.
		/// </summary>
		public ListView.ListViewItemCollection Items
		{
			get
			{
				return this.dropdown.List.Items;
			}
		}

		public ListView.CheckedListViewItemCollection CheckedItems
		{
			get
			{
				return this.dropdown.List.CheckedItems;
			}
		}

		public ListView.CheckedIndexCollection CheckedIndices
		{
			get
			{
				return this.dropdown.List.CheckedIndices;
			}
		}

		public bool IsItemChecked(int index)
		{
			// Each index accessor below rejects negatives and indexes at or past Items.Count with
			// ArgumentOutOfRangeException before touching the list.
			bool flag = index < 0 || index >= this.Items.Count;
			if (flag)
			{
				throw new ArgumentOutOfRangeException("index", "value out of range");
			}
			return this.dropdown.List.Items[index].Checked;
		}

		public void SetItemChecked(int index, bool isChecked)
		{
			bool flag = index < 0 || index >= this.Items.Count;
			if (flag)
			{
				throw new ArgumentOutOfRangeException("index", "value out of range");
			}

			// Set the checked property
			this.dropdown.List.Items[index].Checked = isChecked;

			// Update the value of the Text property to comply with the CheckedItems collection
			base.Text = this.dropdown.GetCheckedItemsStringValue();
		}

		public CheckState GetItemCheckState(int index)
		{
			bool flag = index < 0 || index >= this.Items.Count;
			if (flag)
			{
				throw new ArgumentOutOfRangeException("index", "value out of range");
			}
			// ListView items have no indeterminate state, so only Checked or Unchecked is ever
			// returned.
			bool flag2 = this.dropdown.List.Items[index].Checked;
			CheckState result;
			if (flag2)
			{
				result = CheckState.Checked;
			}
			else
			{
				result = CheckState.Unchecked;
			}
			return result;
		}

		public void SetItemCheckState(int index, CheckState state)
		{
			bool flag = index < 0 || index >= this.Items.Count;
			if (flag)
			{
				throw new ArgumentOutOfRangeException("index", "value out of range");
			}

			// Set the checked state
			bool flag2 = state == CheckState.Checked;
			if (flag2)
			{
				this.dropdown.List.Items[index].Checked = true;
			}
			else
			{
				this.dropdown.List.Items[index].Checked = false;
			}

			// Update the value of the Text property to comply with the CheckedItems collection
			base.Text = this.dropdown.GetCheckedItemsStringValue();
		}

		public void DeactivateAllButCurrentForLanguagePair(int currentIndex)
		{
			this.dropdown.DeactivateAllButCurrentForLanguagePair(currentIndex);
		}

        /// <summary>
        /// The Dropdown raises this from its own ItemCheck handler, after it has applied the
        /// language-pair greying.
        /// </summary>
        public event ItemCheckEventHandler ItemCheck;
        public bool ValueChanged
        {
            get
            {
				// The Dropdown property always returns true.
				return this.dropdown.ValueChanged;
            }
        }

        private CheckComboBox.Dropdown dropdown;

		/// <summary>
		/// Starts true so that the first click opens the form. OnDeactivate resets it when the form
		/// closes by a click elsewhere.
		/// </summary>
		private bool isDropdownClosed = true;

		private IContainer components;

		internal class Dropdown : Form
		{
			/// <summary>
			/// SetCoulomns reads cclb.Width, so it must run after InitializeComponent creates the
			/// list.
			/// </summary>
			public Dropdown(CheckComboBox ccbParent)
			{
				this.ccbParent = ccbParent;
				this.InitializeComponent();
				base.ShowInTaskbar = false;
				this.cclb.ItemCheck += new ItemCheckEventHandler(this.cclb_ItemCheck);
				this.cclb.SetCoulomns();
			}

			private void InitializeComponent()
			{
				this.cclb = new CheckComboBox.Dropdown.CustomCheckedListBox();
				base.SuspendLayout();
				this.cclb.BorderStyle = BorderStyle.None;
				this.cclb.Dock = DockStyle.Fill;
				this.cclb.Location = new Point(0, 0);
				this.cclb.Name = "cclb";
				this.cclb.Size = new Size(431, 15);
				this.cclb.TabIndex = 0;
				base.AutoScaleDimensions = new SizeF(6f, 13f);
				base.AutoScaleMode = AutoScaleMode.Font;
				base.BackColor = SystemColors.Menu;
				base.ClientSize = new Size(47, 16);
				base.ControlBox = false;
				base.Controls.Add(this.cclb);
				base.ForeColor = SystemColors.ControlText;
				base.FormBorderStyle = FormBorderStyle.FixedToolWindow;
				base.MinimizeBox = false;
				base.Name = "ccbParent";
				base.StartPosition = FormStartPosition.Manual;
				base.ResumeLayout(false);
			}

			public string GetCheckedItemsStringValue()
			{
				// With no checks the text is the "model_ccb" resource, with one it is that item's
				// Text, and with more the "model_ccb2" resource is formatted with the count (3
				// checked gives argument 0 = 3).
				bool flag = this.cclb.CheckedItems.Count == 0;
				string result;
				if (flag)
				{
					result = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("model_ccb");
				}
				else
				{
					bool flag2 = this.cclb.CheckedItems.Count == 1;
					if (flag2)
					{
						result = this.cclb.CheckedItems[0].Text ?? "";
					}
					else
					{
						result = string.Format(GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("model_ccb2"), this.cclb.CheckedItems.Count);
					}
				}
				return result;
			}

			public void CloseDropdown()
			{
				// The guard makes repeated calls harmless. OnDeactivate and OnClick can both call
				// it for the same click.
				bool flag = this.dropdownClosed;
				if (!flag)
				{
					// Clearing the combo's own selection lets Text take the summary string instead
					// of a list entry.
					this.ccbParent.SelectedIndex = -1;
					this.ccbParent.Text = this.GetCheckedItemsStringValue();
					this.dropdownClosed = true;
					this.Visible = false;
					this.ccbParent.Focus();
					// The CCBoxEventArgs type is what lets the parent's OnDropDownClosed pass this
					// event on.
					this.ccbParent.OnDropDownClosed(new CheckComboBox.Dropdown.CCBoxEventArgs(null, false));
				}
			}

			protected override void OnActivated(EventArgs e)
			{
				base.OnActivated(e);
				// Clearing the flag when the form gains focus arms CloseDropdown for the next
				// close.
				this.dropdownClosed = false;
			}

			protected override void OnDeactivate(EventArgs e)
			{
				base.OnDeactivate(e);
				this.CloseDropdown();
				// If the click that took focus away landed on the combo, isDropdownClosed stays
				// false. The OnClick that follows then flips it to true instead of reopening the
				// form.
				if (!this.ccbParent.RectangleToScreen(this.ccbParent.ClientRectangle).Contains(Cursor.Position))
				{
					this.ccbParent.isDropdownClosed = true;
				}
			}

            private void cclb_ItemCheck(object sender, ItemCheckEventArgs e)
            {
                // User is trying to check an item:
                if (e.NewValue == CheckState.Checked)
                {
                    // When the user selects an unselectable item, the checkbox should not be checked.
                    if (Color.Gray.Equals((Color)this.cclb.Items[e.Index].ForeColor))
                    {
                        // Refusing the check also sets e.NewValue, so listeners of ItemCheck on
                        // the parent see the item stay unchecked.
                        this.cclb.Items[e.Index].Checked = false;
                        e.NewValue = CheckState.Unchecked;
                        this.ccbParent.ItemCheck?.Invoke(sender, e);
                        return;
                    }

                    // In the MT Pane the user can select only one model for each language pair. This method disables all checkboxes
                    // with language pairs identical to the one that the user currently selects.
                    for (int index = 0; index < this.cclb.Items.Count; ++index)
                    {
                        // Column 1 (SubItems[1]) holds the language pair, so every item needs at
                        // least two subitems. The Equals test skips the row being checked.
                        if (this.cclb.Items[index] != null && !this.cclb.Items[index].Equals(this.cclb.Items[e.Index]) &&
                            this.cclb.Items[index].SubItems[1].Text.Equals(this.cclb.Items[e.Index].SubItems[1].Text))
                        {
                            this.cclb.Items[index].ForeColor = Color.Gray;
                            this.cclb.Items[index].Checked = false;
                        }
                    }
                }
                // User is trying to uncheck an item:
                else if (e.NewValue == CheckState.Unchecked)
                {
                    // The row being unchecked matches its own pair, so it is turned black too.
                    for (int index = 0; index < this.cclb.Items.Count; ++index)
                    {
                        // Check the language pair of the unchecked item and activate all items with the same language pair. 
                        if (this.cclb.Items[index].SubItems[1].Text.Equals(this.cclb.Items[e.Index].SubItems[1].Text))
                        {
                            this.cclb.Items[index].ForeColor = Color.Black;
                        }
                    }
                }


                // The parent's ItemCheck is raised after the greying has been done.
                this.ccbParent.ItemCheck?.Invoke(sender, e);
            }

            public void DeactivateAllButCurrentForLanguagePair(int currentIndex)
            {
                // Set all items with the same language pair as the current one unselectable.
                for (int index = 0; index < this.cclb.Items.Count; ++index)
                {
                    // currentIndex must be a valid row index, or the indexer throws. Only rows
                    // sharing its column-1 text are greyed and unchecked.
                    if ((index != currentIndex) && (this.cclb.Items[index].SubItems[1].Text.Equals(this.cclb.Items[currentIndex].SubItems[1].Text)))
                    {
                        this.cclb.Items[index].ForeColor = Color.Gray;
                        this.cclb.Items[index].Checked = false;
                    }
                }
            }

			public bool ValueChanged
			{
				get
				{
					return true;
				}
			}

			/// <summary>
			/// The setter replaces the list reference without moving its handler or its place in
			/// Controls.
			/// </summary>
			public CheckComboBox.Dropdown.CustomCheckedListBox List
			{
				get
				{
					return this.cclb;
				}
				set
				{
					this.cclb = value;
				}
			}

			private CheckComboBox.Dropdown.CustomCheckedListBox cclb;

			private CheckComboBox ccbParent;

			private bool dropdownClosed = true;

			/// <summary>
			/// Marks closings raised by CloseDropdown, which passes null and false.
			/// </summary>
			internal class CCBoxEventArgs : EventArgs
			{
				public CCBoxEventArgs(EventArgs e, bool assignValues)
				{
					this.e = e;
					this.assignValues = assignValues;
				}

				public bool AssignValues
				{
					get
					{
						return this.assignValues;
					}
					set
					{
						this.assignValues = value;
					}
				}

				public EventArgs EventArgs
				{
					get
					{
						return this.e;
					}
					set
					{
						this.e = value;
					}
				}

				private bool assignValues;

				private EventArgs e;
			}

			internal class CustomCheckedListBox : ListView
			{
				public CustomCheckedListBox()
				{
					base.Scrollable = true;
					base.CheckBoxes = true;
					base.View = View.Details;
					base.FullRowSelect = true;
					base.MultiSelect = false;
				}

				public void SetCoulomns()
				{
					// The DPI comes from the non-public static DpiX property of
					// System.Windows.SystemParameters, read by reflection. If that property is
					// absent, GetProperty returns null and GetValue throws.
					PropertyInfo property = typeof(System.Windows.SystemParameters).GetProperty("DpiX", BindingFlags.Static | BindingFlags.NonPublic);
					int num = (int)property.GetValue(null, null);
					// The second column gets a fixed 70 units scaled by DPIHelper.ScaleToHDPI, and
					// the first column takes the rest of the list width. The header is hidden.
					base.Columns.Add("name", this.Width - DPIHelper.ScaleToHDPI(70, num), HorizontalAlignment.Left);
					base.Columns.Add("langugages", DPIHelper.ScaleToHDPI(70, num), HorizontalAlignment.Right);
					base.HeaderStyle = ColumnHeaderStyle.None;
				}

				protected override void OnMouseMove(MouseEventArgs e)
				{
					base.OnMouseMove(e);
					ListViewItem itemAt = base.GetItemAt(e.X, e.Y);
					bool flag = itemAt == null;
					if (!flag)
					{
						int index = itemAt.Index;
						// curSelIndex stops the same row being reselected on each move, so
						// hovering only changes selection when the pointer enters a new row.
						bool flag2 = index >= 0 && index != this.curSelIndex;
						if (flag2)
						{
							this.curSelIndex = index;
							base.Items[index].Selected = true;
						}
					}
				}

				private int curSelIndex = -1;
			}
		}
    }
}
