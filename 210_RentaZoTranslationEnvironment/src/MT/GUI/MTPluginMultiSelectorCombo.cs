using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Addins.Common.Utils;
using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.Common.Framework;
using DPIHelper = RentaZo.Addins.Common.Utils.DPIHelper;
using RentaZo.CommonControls;
using RentaZo.Utils.Gui;

namespace RentaZo.TranslationEnvironment.MT.GUI
{
	/// <summary>
	/// Custom class. Extends the ComboBox UI control.
	/// </summary>
	public class MTPluginMultiSelectorCombo : ComboBox
	{
		/// <summary>
		/// The drop-down is a separate borderless form. The native list is kept one pixel high so
		/// that it stays out of sight.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private Dropdown dropdown;

		bool isDropdownClosed = true;

		// Set when a mouse press on this control deactivated and closed the drop-down form.
		bool closedByOwnMouseDown;

		public bool IsMultiselect;

		#region Provided members

		public event ItemCheckEventHandler ItemCheck;
		public ListView.ListViewItemCollection Items { get { return dropdown.List.Items; } }
		public ListView.CheckedListViewItemCollection CheckedItems { get { return dropdown.List.CheckedItems; } }
		public ListView.CheckedIndexCollection CheckedIndices { get { return dropdown.List.CheckedIndices; } }
		public bool ValueChanged { get { return dropdown.ValueChanged; } }

		#region Custom Methods for ComboBox behavior

		/// <summary>
		/// Custom Constructor. Replacing the cumbersome AddItem and PopupItem methods with a Dropdown object
		/// </summary>
		public MTPluginMultiSelectorCombo()
			: base()
		{
			// Owner-draw mode together with the one-pixel height below stops the native list from
			// appearing.
			DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			DropDownHeight = 1;
			DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
			dropdown = new Dropdown(this);
			IsMultiselect = false;
		}

		/// <summary>
		/// MouseClick handler.
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
			// A click toggles the form. The summary text is refreshed after either branch.
			if (closedByOwnMouseDown)
				closedByOwnMouseDown = false;
			else if (isDropdownClosed)
				DoDropDown();
			else
				dropdown.CloseDropdown();
			DisplayCheckedItemCount();
		}

		#endregion
		#endregion

		#region Dispose
		/// <summary>
		/// Clean up any components being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				if (components != null)
					components.Dispose();
			if (disposing && dropdown != null)
				dropdown.Dispose();
			base.Dispose(disposing);
		}
		#endregion

		#region dropdown methods
		private void DoDropDown()
		{
			if (!dropdown.Visible)
			{
				Rectangle bounds = RectangleToScreen(ClientRectangle);
				// The popup is placed in screen coordinates, directly under the combo box and as
				// wide as it.
				dropdown.Location = new Point(bounds.X, bounds.Y + Size.Height);

				int iItems = dropdown.List.Items.Count;

				if (iItems == 0)
				{
					// With no items the popup is a fixed 12 pixels high.
					dropdown.Size = new Size(this.Size.Width, 12);
				}
				else
				{
					int iItemHeight = dropdown.List.GetItemRect(0).Height;
					// The height is one row per item plus 5 pixels. For example, rows of 17 pixels
					// and 3 items give 56.
					dropdown.Size = new Size(this.Size.Width, dropdown.List.GetItemRect(0).Height * iItems + 5);
				}

				dropdown.Visible = true;
				this.isDropdownClosed = false;
			}
		}

		protected override void OnDropDownClosed(EventArgs e)
		{
			// Every close marks the popup as closed. The DropDownClosed event reaches subscribers
			// only when CloseDropdown raised it with CCBoxEventArgs.
			isDropdownClosed = true;
			if (e is Dropdown.CCBoxEventArgs)
				base.OnDropDownClosed(e);
		}

		#endregion

		#region Key Event Handlers

		protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Down)
			{
				// The Down key raises the DropDown event with null arguments, so handlers must
				// accept null.
				OnDropDown(null);
			}

			base.OnKeyDown(e);
		}

		protected override void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e)
		{
			// Typed characters are swallowed, so the text area only ever shows the check summary.
			e.Handled = true;

			base.OnKeyPress(e);
		}

		#endregion

		#region Checkbox Access/Change methods

		/// <summary>
		/// Returns the current isChecked value of a checkbox.
		/// </summary>
		/// <param name="index">Selected item index in the ListView.</param>
		public bool GetItemChecked(int index)
		{
			// The index must lie in 0..Items.Count-1, or ArgumentOutOfRangeException is thrown.
			if (index < 0 || index >= Items.Count)
				throw new ArgumentOutOfRangeException("index", "value out of range");

			return dropdown.List.Items[index].Checked;
		}

		/// <summary>
		/// Sets the isChecked value of the selected checkbox item.
		/// </summary>
		/// <param name="index">Checkbox item position in the ListView.</param>
		/// <param name="checkStatus">The new isChecked status.</param>
		public void SetItemChecked(int index, bool checkStatus)
		{
			if (index < 0 || index >= Items.Count)
				throw new ArgumentOutOfRangeException("index", "value out of range");

			// Setting Checked raises the list's ItemCheck. In single-select mode this unchecks
			// every other item.
			dropdown.List.Items[index].Checked = checkStatus;
			Text = dropdown.GetCheckedItemsStringValue();
		}

		/// <summary>
		/// Returns the CheckState of the selected item: Checked or Unchecked.
		/// </summary>
		/// <param name="index">Checkbox item position in the ListView.</param>
		public CheckState GetItemCheckState(int index)
		{
			if (index < 0 || index >= Items.Count)
				throw new ArgumentOutOfRangeException("index", "value out of range");

			if (dropdown.List.Items[index].Checked == true)
				return CheckState.Checked;
			else
				return CheckState.Unchecked;
		}

		/// <summary>
		/// Sets the CheckState of the selected item. Only Checked checks the item, any other state unchecks it.
		/// </summary>
		/// <param name="index">Checkbox item position in the ListView.</param>
		public void SetItemCheckState(int index, CheckState state)
		{
			if (index < 0 || index >= Items.Count)
				throw new ArgumentOutOfRangeException("index", "value out of range");

			// Indeterminate is treated as unchecked.
			if (state == CheckState.Checked)
				dropdown.List.Items[index].Checked = true;
			else
				dropdown.List.Items[index].Checked = false;

			Text = dropdown.GetCheckedItemsStringValue();
		}

		#endregion

		#region Custom Text Display Method for allowing/disallowing. Must be called whenever the check status of an item changes.

		public void DisplayCheckedItemCount()
		{
			Text = dropdown.GetCheckedItemsStringValue();
		}

		#endregion

		#region Dropdown Class. Replaces the native dropdown of the Combobox with a borderless Form.
		/// <summary>
		/// Object used to extend the dropdown using the provided Dropdown Class
		/// </summary>
		[NonLocalized]
		internal class Dropdown : Form
		{
			MTPluginMultiSelectorCombo ccbParent;

			private bool dropdownClosed = true;
			/// <summary>
			/// This always reports true.
			/// </summary>
			public bool ValueChanged { get { return true; } }
			public CustomCheckedListBox List
			{
				get { return cclb; }
				set { cclb = value; }
			}
			private CustomCheckedListBox cclb;

			public Dropdown(MTPluginMultiSelectorCombo ccbParent): base()
			{
				this.ccbParent = ccbParent;

				InitializeComponent();

				this.ShowInTaskbar = false;

				this.cclb.ItemCheck += new ItemCheckEventHandler(cclb_ItemCheck);
				this.cclb.SetColumns();
			}

			/// <summary>
			/// Form initialization. Sets control properties that would be unnecessary to visually manipulate in code.
			/// </summary>
			private void InitializeComponent()
			{
				this.cclb = new CustomCheckedListBox();
				this.SuspendLayout();
				cclb.BorderStyle = System.Windows.Forms.BorderStyle.None;
				cclb.Dock = System.Windows.Forms.DockStyle.Fill;
				cclb.Location = new System.Drawing.Point(0, 0);
				cclb.Name = "cclb";
				cclb.Size = new System.Drawing.Size(431, 15);
				cclb.TabIndex = 0;
				AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
				AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
				BackColor = System.Drawing.SystemColors.Menu;
				ClientSize = new System.Drawing.Size(47, 16);
				ControlBox = false;
				Controls.Add(this.cclb);
				ForeColor = System.Drawing.SystemColors.ControlText;
				FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
				MinimizeBox = false;
				Name = "ccbParent";
				StartPosition = System.Windows.Forms.FormStartPosition.Manual;
				ResumeLayout(false);
			}

			#region Custom Dropdown Behavior Methods

			/// <summary>
			/// Creates a text string detailing the total amount of checked items
			/// </summary>
			public string GetCheckedItemsStringValue()
			{
				// Zero checked items gives the "none" text. One item is formatted with its text as
				// {0}. More items are formatted with the count, for example 3, as {0}.
				if (cclb.CheckedItems.Count == 0)
				{
					return MTPluginSelectorLocalizationHelper.Instance.GetMultiSelectorResourceString("mscNoItem");
				}

				if (cclb.CheckedItems.Count == 1)
				{
					return string.Format(MTPluginSelectorLocalizationHelper.Instance.GetMultiSelectorResourceString("mscOneItem"), cclb.CheckedItems[0].Text);
				}
				else
					return string.Format(MTPluginSelectorLocalizationHelper.Instance.GetMultiSelectorResourceString("mscMoreItems"), cclb.CheckedItems.Count);
			}

			/// <summary>
			/// Responsible for closing the dropdown portion of the ComboBox. Automatically handles unselecting parent selections.
			/// </summary>
			public void CloseDropdown()
			{
				// The flag is set before the form is hidden. Hiding can deactivate the form and
				// call back here, and the guard then returns.
				if (dropdownClosed)
					return;

				// Clearing the native selection lets Text hold the summary instead of an item.
				ccbParent.SelectedIndex = -1;
				ccbParent.Text = this.GetCheckedItemsStringValue();
				dropdownClosed = true;
				this.Visible = false;
				ccbParent.Focus();
				// These arguments let the parent's override pass the close on to the base
				// ComboBox.
				ccbParent.OnDropDownClosed(new CCBoxEventArgs(null, false));
			}

			#endregion

			#region Event Handlers

			/// <summary>
			/// Marks the dropdown as open when it gets activated.
			/// </summary>
			protected override void OnActivated(EventArgs e)
			{
				base.OnActivated(e);
				// The flag is reset only on activation. Until the form has been activated,
				// CloseDropdown does nothing.
				dropdownClosed = false;
			}

			/// <summary>
			/// Focus has changed away from the list. Disable it.
			/// </summary>
			protected override void OnDeactivate(EventArgs e)
			{
				base.OnDeactivate(e);
				if ((Control.MouseButtons & System.Windows.Forms.MouseButtons.Left) != 0
					&& ccbParent.RectangleToScreen(ccbParent.ClientRectangle).Contains(Control.MousePosition))
					ccbParent.closedByOwnMouseDown = true;
				CloseDropdown();
			}

			/// <summary>
			/// Override the cclb's ItemCheck event to allow it to interact with the parent control. Make sure only one is selected when IsMultiselect is disabled.
			/// </summary>
			private void cclb_ItemCheck(object sender, ItemCheckEventArgs e)
			{
				// ItemCheck is raised before the check state changes. Unchecking the others raises
				// it again with Unchecked, which does not re-enter the loop.
				this.cclb.Items[e.Index].Focused = false;
				// Parent subscribers see the change before the other items are unchecked.
				ccbParent.ItemCheck?.Invoke(sender, e);
				if (!ccbParent.IsMultiselect)
				{
					if (e.NewValue == CheckState.Checked)
						for (int i = 0; i < cclb.Items.Count; i++)
							if (i != e.Index)
								cclb.Items[i].Checked = false;
				}
			}
			#endregion

			#region Nested types

			internal class CCBoxEventArgs : EventArgs
			{
				private bool assignValues;
				private EventArgs e;

				public bool AssignValues
				{
					get { return assignValues; }
					set { assignValues = value; }
				}

				public EventArgs EventArgs
				{
					get { return this.e; }
					set { e = value; }
				}

				public CCBoxEventArgs(EventArgs e, bool assignValues)
				{
					this.e = e;
					this.assignValues = assignValues;
				}
			}

			internal class CustomCheckedListBox : ListView
			{
				int curSelIndex = -1;

				public CustomCheckedListBox() : base()
				{
					Scrollable = false;
					CheckBoxes = true;
					View = View.Details;
					FullRowSelect = true;
					MultiSelect = false;
				}

				/// <summary>
				/// Replace the UI generated by default for the ListView control to only have one collumn and header string.
				/// </summary>
				public void SetColumns()
				{
					// The DPI comes from a non-public static WPF property read by reflection. If
					// the property is missing, prop is null and the next line throws.
					PropertyInfo prop = typeof(System.Windows.SystemParameters).GetProperty("DpiX", BindingFlags.NonPublic | BindingFlags.Static);
					int dpi = (int)prop.GetValue(null, null);
					// The single column spans the list width less 70 pixels scaled for that DPI.
					Columns.Add("name", this.Width - DPIHelper.ScaleToHDPI(70, dpi), HorizontalAlignment.Left);
					HeaderStyle = ColumnHeaderStyle.None;
				}

				/// <summary>
				/// Overriding the MouseMove event to allow for hovering over items. It also selects the current item to make it clear which item we are hovering the mouse over.
				/// </summary>
				protected override void OnMouseMove(MouseEventArgs e)
				{
					base.OnMouseMove(e);

					ListViewItem item = GetItemAt(e.X, e.Y);

					if (item == null)
						return;

					int i = item.Index;
					// Remembering the index avoids selecting the same item again on every mouse
					// move.
					if ((i >= 0) && (i != curSelIndex))
					{
						curSelIndex = i;
						Items[i].Selected = true;
					}
				}
				#endregion
			}
		}
		#endregion
	}
}
