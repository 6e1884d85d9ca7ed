/*
 * Edits the condition list of a TMFilter in a modal dialog. The caller assigns MyFilter, which
 * binds the grid to the filter's Conditions list. Selecting a row loads that condition into the
 * editor controls. Add, Change and Remove build a condition from those controls with
 * GetConditionFromGUI, write it into the same list and rebind the grid. The field type combo
 * decides which operators are offered, and the chosen operator decides which value controls are
 * shown, so combo indices and TMPropertyTypes values must stay aligned. OK stores the penalty for
 * soft filters and checks the filter by cloning it before the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Reflection;

using RentaZo.Common;
using RentaZo.Common.Localizer;
using RentaZo.TMEngineWrapper;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory
{
	public class TMEditFilterForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The filter being edited. MyFilter's setter assigns it, and every Add, Change and Remove
		/// edits its Conditions list in place, so the caller's object changes as the user edits,
		/// whatever button ends the dialog.
		/// </summary>
		public TMFilter myFilter;
		private System.ComponentModel.IContainer components;
		private RentaZo.Controls.DataGridViewEx dgvConditions;
		private System.Windows.Forms.DataGridViewTextBoxColumn colCondition;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtFieldName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cmbCondition;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox cmbType;
		private System.Windows.Forms.TextBox txtValue1;
		private System.Windows.Forms.TextBox txtValue2;
		private System.Windows.Forms.ListBox listValues;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnChange;
		private System.Windows.Forms.Button btnRemove;
		private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine1;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.DateTimePicker dtpValue1;
		private System.Windows.Forms.DateTimePicker dtpValue2;
		private System.Windows.Forms.Button btnRemoveListItem;
		private System.Windows.Forms.Button btnChangeListItem;
		private System.Windows.Forms.Button btnAddListItem;
		private System.Windows.Forms.NumericUpDown numPenalty;

		/// <summary>
		/// Reads as null while the filter has no conditions, so an empty filter is treated as no
		/// filter. The setter needs a non-null filter and must run before the dialog is used,
		/// because the handlers dereference myFilter.
		/// </summary>
		public RentaZo.TranslationMemory.Common.TMFilter MyFilter
		{
			get
			{
				if (myFilter.Conditions.Count == 0)
					return null;
				else
					return myFilter;
			}
			set
			{
				myFilter = value;
				dgvConditions.DataSource = myFilter.Conditions;
				// With no rows there is nothing to load into the editor. The handler is called
				// directly so that every value control is hidden until an operator is chosen.
				if (myFilter.Conditions.Count == 0)
					this.cmbCondition_SelectedIndexChanged(this, null);
				
				// Penalty applies only to soft filters; btnOk_Click uses numPenalty.Visible to
				// decide whether to copy the value back.
				label4.Visible = label5.Visible = numPenalty.Visible = (myFilter.FilterType == TMFilterTypes.Soft);
				// numPenalty.Minimum is 1, and assigning a Value below Minimum throws, so a stored
				// penalty of 0 is shown as 1 and OK writes 1 back.
				if (myFilter.FilterType == TMFilterTypes.Soft)
					numPenalty.Value = Math.Max(1, (int)myFilter.Penalty);

				// OK starts enabled only with at least one condition; btnAdd_Click and
				// btnRemove_Click recompute it later.
				btnOk.Enabled = (myFilter.Conditions.Count > 0);
			}
		}


		public TMEditFilterForm()
		{
			InitializeComponent();

			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			// Columns are not generated from the condition type. The single designer column shows
			// each condition's LocalizedFilterText property instead.
			dgvConditions.AutoGenerateColumns = false;
			dgvConditions.Columns[0].DataPropertyName = "LocalizedFilterText";


            // The pickers use Format Custom from the designer, so this culture pattern is what
            // they display.
            string dateTimeFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            dtpValue1.CustomFormat = dateTimeFormat;
            dtpValue2.CustomFormat = dateTimeFormat;

            // Items are added in TMPropertyTypes order so that a combo index can be cast to the
            // enum and back. Inserting or reordering an item here breaks GetConditionFromGUI and
            // dgvConditions_SelectionChanged.
            cmbType.Items.Add(TMPropertyType.GetPropertyTypeString(TMPropertyTypes.Text));
            cmbType.Items.Add(TMPropertyType.GetPropertyTypeString(TMPropertyTypes.Number));
            cmbType.Items.Add(TMPropertyType.GetPropertyTypeString(TMPropertyTypes.Date));
            cmbType.Items.Add(TMPropertyType.GetPropertyTypeString(TMPropertyTypes.PickListSingle));
            cmbType.Items.Add(TMPropertyType.GetPropertyTypeString(TMPropertyTypes.PickListMultiple));
		}

		/// <summary>
		/// Written from its callers (136's TMQuerySettingsDialog, for its custom fields filter; no part holds this
		/// overload): the field names the memories' meta schemes define are offered in the field name box, and
		/// leaving the box on a defined name selects that field's type. The project values are filled in by the
		/// caller (TMFilterDefaultMetaHelper.AddActualProjectValues), not here.
		/// </summary>
		public TMEditFilterForm(bool showProjectValues, TMMetaScheme[] metaSchemes, TMEntryMetadata projectCustomMetaValues,
			Bridarix.Utils.GeneralMetaValues projectGeneralMeta)
			: this()
		{
			// A null array becomes empty so txtFieldName_Leave can loop without a null check; null
			// schemes inside the array are skipped in both places.
			this.metaSchemes = metaSchemes ?? new TMMetaScheme[0];
			AutoCompleteStringCollection names = new AutoCompleteStringCollection();
			foreach (TMMetaScheme scheme in this.metaSchemes)
			{
				if (scheme != null)
					foreach (string name in scheme.FieldNames)
						names.Add(name);
			}
			// Suggestions come from the names collected above. Leave is attached only in this
			// constructor, so the parameterless form never reads metaSchemes.
			txtFieldName.AutoCompleteCustomSource = names;
			txtFieldName.AutoCompleteSource = AutoCompleteSource.CustomSource;
			txtFieldName.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
			txtFieldName.Leave += new EventHandler(txtFieldName_Leave);
		}

		/// <summary>
		/// Null when the parameterless constructor is used; read only by txtFieldName_Leave.
		/// </summary>
		private TMMetaScheme[] metaSchemes;

		private void txtFieldName_Leave(object sender, EventArgs e)
		{
			// The first scheme that defines the trimmed name with a type the combo can show wins;
			// later schemes are not consulted. An unknown name leaves the type unchanged.
			foreach (TMMetaScheme scheme in metaSchemes)
			{
				TMPropertyType def = (scheme == null) ? null : scheme[txtFieldName.Text.Trim()];
				// The combo holds the first five types in TMPropertyTypes order.
				if (def != null && (int)def.PropertyType < cmbType.Items.Count)
				{
					// Checking first keeps an unchanged type from touching cmbType, whose change
					// handler rebuilds the operator list and selects its first entry.
					if (cmbType.SelectedIndex != (int)def.PropertyType)
						cmbType.SelectedIndex = (int)def.PropertyType;
					return;
				}
			}
		}

		/// <summary>
		/// Written from its caller (btnOk_Click; 078's TranslationMemory, which it named, has no such check): a filter
		/// is well formed when each condition passes 083's checks of property type, operator and operands again
		/// (Clone rebuilds every condition through the checking constructor).
		/// </summary>
		private static bool IsFilterWellFormed(TMFilter filter)
		{
			// Exception types other than the two caught below are not handled here and propagate
			// to the click handler.
			try
			{
				filter.Clone();
				return true;
			}
			catch (ApplicationException)
			{
				return false;
			}
			catch (ArgumentException)
			{
				return false;
			}
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// The penalty is copied before validation, so it stays on myFilter even when the
			// warning below keeps the dialog open.
			if (numPenalty.Visible)
				myFilter.Penalty = (int)numPenalty.Value;

			// An empty filter reads as null and skips the check; OK is disabled while the list is
			// empty.
			if (MyFilter != null)
			{
				if (MyFilter.Conditions.Count == 0 || !(IsFilterWellFormed(MyFilter)))
				{
					MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("TMEditFilterForm.NotWellFormedFilter.Text"),
						RentaZoResourceManager.Instance.GetString("TMEditFilterForm.NotWellFormedFilter.Caption"),
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}

			// Setting DialogResult on a modal form closes it; the early return above leaves the
			// form open.
			this.DialogResult = DialogResult.OK;
		}

		private void dgvConditions_SelectionChanged(object sender, System.EventArgs e)
		{
			// With no selected row, Change and Remove are disabled and the editor keeps whatever
			// it already shows.
			bool isEnableBtns = (dgvConditions.SelectedRows.Count != 0);
			btnChange.Enabled = btnRemove.Enabled = isEnableBtns;
			if (! isEnableBtns)
				return;

            // Only the first selected row is used; the grid selects full rows.
            TMFilterCondition it = dgvConditions.SelectedRows[0].DataBoundItem as TMFilterCondition;
			txtFieldName.Text = it.PropertyName;
			// The enum value is used as the combo index, so the items added in the constructor
			// must stay in TMPropertyTypes order (PlainText, Integer, Date, PickListSingle, PickListMultiple). When the
			// index changes, cmbType_SelectedIndexChanged refills cmbCondition, and that has to
			// happen before the operator search below.
			cmbType.SelectedIndex = (int)it.PropertyType;

			// If the stored operator is not in the list for that type, the first operator chosen
			// by cmbType_SelectedIndexChanged stays selected. Setting SelectedIndex also shows the
			// matching value controls.
			for (int i = 0; i < cmbCondition.Items.Count; ++i)
			{
				if ((((cmbCondition.Items[i] as TMEditFilterForm.OperatorObject)).op) == it.Operator)
				{
					cmbCondition.SelectedIndex = i;
					break;
				}
			}


			// Value controls that the operand does not fill keep their previous content. A null
			// Operand1 leaves all of them unchanged.
			if (it.Operand1 != null)
			{
				// A list operand replaces the list box content and selects the first item, which
				// listValues_SelectedIndexChanged also copies into txtValue2.
				if (it.Operand1 is List<string>)
				{
					listValues.Items.Clear();
					foreach (string str in (it.Operand1 as List<string>))
						listValues.Items.Add(str);
					if (listValues.Items.Count > 0)
						listValues.SelectedIndex = 0;
                }
                else if (it.Operand1 is DateTime)
                {
                    // Seconds and milliseconds are dropped, so the picker value starts on a whole
                    // minute; for example, 10:15:42.300 becomes 10:15:00.000.
                    DateTime dt = (DateTime)(it.Operand1);
                    dt = dt.AddMilliseconds(-dt.Millisecond);
					dt = dt.AddSeconds(-dt.Second);
                    dtpValue1.Value = dt;
                }
				else
					txtValue1.Text = it.Operand1.ToString();
			}

            // Operand2 holds the second value of two-value conditions such as Between. Dates are
            // truncated the same way as Operand1.
            if (it.Operand2 != null)
            {
                if (it.Operand2 is DateTime)
                {
                    DateTime dt = (DateTime)(it.Operand2);
                    dt = dt.AddMilliseconds(-dt.Millisecond);
                    dt = dt.AddSeconds(-dt.Second);
                    dtpValue2.Value = dt;
                }
                else
                    txtValue2.Text = it.Operand2.ToString();
            }
		}
		
		private void cmbType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Clearing the items drops the selection. SelectedIndex = 0 at the end then raises
			// cmbCondition_SelectedIndexChanged, so the value controls follow the new type.
			cmbCondition.Items.Clear();
			// Cases follow the item order from the constructor: 0 Text, 1 Number, 2 Date, 3
			// PickListSingle, 4 PickListMultiple.
			switch (cmbType.SelectedIndex)
			{
				case 0: //text
					cmbCondition.Items.Add(new OperatorObject(TranslationMemory.Common.TMFilterOperators.Equals));
					cmbCondition.Items.Add(new OperatorObject(TranslationMemory.Common.TMFilterOperators.Contains));
					cmbCondition.Items.Add(new OperatorObject(TranslationMemory.Common.TMFilterOperators.DoesNotEqual));
					cmbCondition.Items.Add(new OperatorObject(TranslationMemory.Common.TMFilterOperators.DoesNotContain));
					break;
				case 1: //number
					cmbCondition.Items.Add(new OperatorObject(TranslationMemory.Common.TMFilterOperators.Equals));
					cmbCondition.Items.Add(new OperatorObject(TranslationMemory.Common.TMFilterOperators.DoesNotEqual));
					cmbCondition.Items.Add(new OperatorObject(TranslationMemory.Common.TMFilterOperators.LessThan));
					cmbCondition.Items.Add(new OperatorObject(TranslationMemory.Common.TMFilterOperators.LessThanOrEqualTo));
					cmbCondition.Items.Add(new OperatorObject(TranslationMemory.Common.TMFilterOperators.GreaterThanOrEqualTo));
					cmbCondition.Items.Add(new OperatorObject(TranslationMemory.Common.TMFilterOperators.GreaterThan));
					cmbCondition.Items.Add(new OperatorObject(TranslationMemory.Common.TMFilterOperators.Between));
					break;
				case 2: //date
					cmbCondition.Items.Add(new OperatorObject(TranslationMemory.Common.TMFilterOperators.LessThan));
					cmbCondition.Items.Add(new OperatorObject(TranslationMemory.Common.TMFilterOperators.LessThanOrEqualTo));
					cmbCondition.Items.Add(new OperatorObject(TranslationMemory.Common.TMFilterOperators.GreaterThanOrEqualTo));
					cmbCondition.Items.Add(new OperatorObject(TranslationMemory.Common.TMFilterOperators.GreaterThan));
					cmbCondition.Items.Add(new OperatorObject(TranslationMemory.Common.TMFilterOperators.Between));
					break;
				case 3: //boolean
					cmbCondition.Items.Add(new OperatorObject(TranslationMemory.Common.TMFilterOperators.AnyOf));
					cmbCondition.Items.Add(new OperatorObject(TranslationMemory.Common.TMFilterOperators.NoneOf));
					break;
				case 4: //list
					cmbCondition.Items.Add(new OperatorObject(TranslationMemory.Common.TMFilterOperators.ContainsAll));
					cmbCondition.Items.Add(new OperatorObject(TranslationMemory.Common.TMFilterOperators.DoesNotContainAll));
					cmbCondition.Items.Add(new OperatorObject(TranslationMemory.Common.TMFilterOperators.ContainsAny));
					cmbCondition.Items.Add(new OperatorObject(TranslationMemory.Common.TMFilterOperators.DoesNotContainAny));
					break;
			}
			// Each case adds at least one operator, so index 0 exists for all five types.
			cmbCondition.SelectedIndex = 0;
		}

		private void cmbCondition_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Everything is hidden first because txtValue1, dtpValue1 and listValues share one
			// spot on the form, as do txtValue2 and dtpValue2. Each case then shows one set.
			txtValue1.Visible = false;
			txtValue2.Visible = false;
            dtpValue1.Visible = false;
            dtpValue2.Visible = false;
            listValues.Visible = false;
            btnAddListItem.Visible = false;
            btnChangeListItem.Visible = false;
            btnRemoveListItem.Visible = false;
            if (cmbCondition.SelectedIndex == -1)
				return;

			switch ((cmbCondition.SelectedItem as TMEditFilterForm.OperatorObject).op)
			{
				case TMFilterOperators.Equals:
				case TMFilterOperators.DoesNotEqual:
				case TMFilterOperators.Contains:
				case TMFilterOperators.DoesNotContain:
				case TMFilterOperators.LessThan:
				case TMFilterOperators.LessThanOrEqualTo:
				case TMFilterOperators.GreaterThanOrEqualTo:
				case TMFilterOperators.GreaterThan:
                    // Type index 2 is Date, which takes a picker instead of a text box.
                    if (cmbType.SelectedIndex == 2)
                        dtpValue1.Visible = true;
                    else
                        txtValue1.Visible = true;
					break;
				
				case TMFilterOperators.AnyOf:
				case TMFilterOperators.NoneOf:
                    // Index 0 shows a single text value. The pick-list types collect several
                    // values, with txtValue2 as the entry box for the add, change and remove item
                    // buttons.
                    if (cmbType.SelectedIndex == 0)
                        txtValue1.Visible = true;
                    else
                    {
                        listValues.Visible = true;
                        txtValue2.Visible = true;
                        btnAddListItem.Visible = true;
                        btnChangeListItem.Visible = true;
                        btnRemoveListItem.Visible = true;
                    }
					break;

				case TMFilterOperators.ContainsAll:
				case TMFilterOperators.DoesNotContainAll:
				case TMFilterOperators.ContainsAny:
				case TMFilterOperators.DoesNotContainAny:
				// GetConditionFromGUI returns null for these while the list is empty.
					listValues.Visible = true;
					txtValue2.Visible = true;
					btnAddListItem.Visible = true;
					btnChangeListItem.Visible = true;
					btnRemoveListItem.Visible = true;
					break;

				case TMFilterOperators.Between:
                    // Between needs two values: two pickers for dates, two text boxes otherwise.
                    if (cmbType.SelectedIndex == 2)
                    {
                        dtpValue1.Visible = true;
                        dtpValue2.Visible = true;
                    }
                    else
                    {
                        txtValue1.Visible = true;
                        txtValue2.Visible = true;
                    }
					break;
			}
		}

		private void listValues_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (listValues.SelectedIndex == -1)
			{
				btnChangeListItem.Enabled = false;
				btnRemoveListItem.Enabled = false;
			}
			else
			{
				btnChangeListItem.Enabled = true;
				btnRemoveListItem.Enabled = true;
				// Copying the selected item into txtValue2 lets Change Item edit it in place.
				txtValue2.Text = listValues.Items[listValues.SelectedIndex].ToString();
			}
		}

		private void btnAddListItem_Click(object sender, System.EventArgs e)
		{
			// Blank input is ignored. The trimmed text is added only if an equal string is not
			// already listed, so adding " red " when "red" exists changes nothing.
			if (txtValue2.Text.Trim() == "")
				return;
			
			if (! listValues.Items.Contains(txtValue2.Text.Trim()))
				listValues.Items.Add(txtValue2.Text.Trim());
		}

		private void btnChangeListItem_Click(object sender, System.EventArgs e)
		{
			if (listValues.SelectedIndex == -1)
				return;

			// Stores txtValue2 as typed, without the trim and duplicate check that
			// btnAddListItem_Click applies.
			listValues.Items[listValues.SelectedIndex] = txtValue2.Text;
		}

		private void btnRemoveListItem_Click(object sender, System.EventArgs e)
		{
			if (listValues.SelectedIndex == -1)
				return;

			// Selects the same index again so the next item moves under the selection. With items
			// a, b, c, removing b at index 1 selects c, while removing c at index 2 leaves two
			// items and makes no new selection.
			int nSelectedIndex = listValues.SelectedIndex;
			listValues.Items.Remove(listValues.Items[listValues.SelectedIndex]);
			//only move if needed, and we can
			if (nSelectedIndex < listValues.Items.Count)
				listValues.SelectedIndex = nSelectedIndex;
		}

		private TMFilterCondition GetConditionFromGUI()
		{
			TMFilterCondition newCondition = null;
			// Returns null rather than throwing when the editor is incomplete, and callers treat
			// null as nothing to do. The field name test uses the untrimmed text, while the stored
			// name is trimmed.
			if (cmbCondition.SelectedIndex < 0 || cmbType.SelectedIndex < 0 || txtFieldName.Text == "")
			{
				return null;
			}
			// The property type passed on is the cmbType index cast to TMPropertyTypes, which
			// relies on the constructor's item order.
			switch ((cmbCondition.SelectedItem as TMEditFilterForm.OperatorObject).op)
			{
				case TMFilterOperators.Equals:
				case TMFilterOperators.DoesNotEqual:
				case TMFilterOperators.Contains:
				case TMFilterOperators.DoesNotContain:
				case TMFilterOperators.LessThan:
				case TMFilterOperators.LessThanOrEqualTo:
				case TMFilterOperators.GreaterThanOrEqualTo:
				case TMFilterOperators.GreaterThan:
                    if (cmbType.SelectedIndex == 2)
                    {
                        newCondition = new TMFilterCondition((TMPropertyTypes)this.cmbType.SelectedIndex, this.txtFieldName.Text.Trim(), (cmbCondition.SelectedItem as TMEditFilterForm.OperatorObject).op, dtpValue1.Value);
                    }
                    else if (cmbType.SelectedIndex == 1)
                    {
                        // Text that does not parse as an int, or is out of range, becomes 0. For
                        // example, "12" gives 12, "abc" or "" gives 0, and "3000000000" overflows
                        // and gives 0.
                        int intValue1 = 0;
                        try
                        {
                            intValue1 = Convert.ToInt32(txtValue1.Text);
                        }
                        catch (FormatException)
                        {
                        }
                        catch (OverflowException)
                        {
                        }

                        newCondition = new TMFilterCondition((TMPropertyTypes)this.cmbType.SelectedIndex, this.txtFieldName.Text.Trim(), (cmbCondition.SelectedItem as TMEditFilterForm.OperatorObject).op, intValue1);
                    }
                    else
                    {
                        newCondition = new TMFilterCondition((TMPropertyTypes)this.cmbType.SelectedIndex, this.txtFieldName.Text.Trim(), (cmbCondition.SelectedItem as TMEditFilterForm.OperatorObject).op, txtValue1.Text);
                    }
					break;

				case TMFilterOperators.AnyOf:
				case TMFilterOperators.NoneOf:
                    if (cmbType.SelectedIndex == 0)
                        newCondition = new TMFilterCondition((TMPropertyTypes)this.cmbType.SelectedIndex, this.txtFieldName.Text.Trim(), (cmbCondition.SelectedItem as TMEditFilterForm.OperatorObject).op, txtValue1.Text);
                    else
                    {
                        // An empty pick list gives no condition, the same as the list operators
                        // below.
                        if (listValues.Items.Count == 0)
                            return null;
                        List<string> listItems = new List<string>();
                        foreach (object obj in listValues.Items)
                            listItems.Add((string)obj);

                        newCondition = new TMFilterCondition((TMPropertyTypes)this.cmbType.SelectedIndex, this.txtFieldName.Text.Trim(), (cmbCondition.SelectedItem as TMEditFilterForm.OperatorObject).op, listItems);
                    }
					break;

				case TranslationMemory.Common.TMFilterOperators.ContainsAll:
				case TranslationMemory.Common.TMFilterOperators.DoesNotContainAll:
				case TranslationMemory.Common.TMFilterOperators.ContainsAny:
				case TranslationMemory.Common.TMFilterOperators.DoesNotContainAny:
					if (listValues.Items.Count == 0)
						return null;
					List<string> items = new List<string>();
					// The as cast turns a non-string item into a null entry instead of throwing,
					// unlike the direct cast in the branch above.
					foreach (object str in listValues.Items)
						items.Add(str as string);
					newCondition = new TMFilterCondition((TMPropertyTypes)this.cmbType.SelectedIndex, this.txtFieldName.Text.Trim(), (cmbCondition.SelectedItem as TMEditFilterForm.OperatorObject).op, items);
					break;

				case TMFilterOperators.Between:
                    if (cmbType.SelectedIndex == 2)
                    {
                        newCondition = new TMFilterCondition((TMPropertyTypes)this.cmbType.SelectedIndex, this.txtFieldName.Text.Trim(), (cmbCondition.SelectedItem as TMEditFilterForm.OperatorObject).op, dtpValue1.Value, dtpValue2.Value);
                    }
                    else if (cmbType.SelectedIndex == 1)
                    {
                        // Each bound is parsed on its own, so one bad bound becomes 0 without
                        // affecting the other: "5" and "x" give 5 and 0.
                        int intValue1 = 0;
                        int intValue2 = 0;
                        try
                        {
                            intValue1 = Convert.ToInt32(txtValue1.Text);
                        }
                        catch (FormatException)
                        {
                        }
                        catch (OverflowException)
                        {
                        }
                        try
                        {
                            intValue2 = Convert.ToInt32(txtValue2.Text);
                        }
                        catch (FormatException)
                        {
                        }
                        catch (OverflowException)
                        {
                        }

                        newCondition = new TMFilterCondition((TMPropertyTypes)this.cmbType.SelectedIndex, this.txtFieldName.Text.Trim(), (cmbCondition.SelectedItem as TMEditFilterForm.OperatorObject).op, intValue1, intValue2);
                    }
                    else
                    {
                        // Text bounds are kept exactly as entered, untrimmed.
                        newCondition = new TMFilterCondition((TMPropertyTypes)this.cmbType.SelectedIndex, this.txtFieldName.Text.Trim(), (cmbCondition.SelectedItem as TMEditFilterForm.OperatorObject).op, txtValue1.Text, txtValue2.Text);
                    }
					break;
			}
			return newCondition;
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			TMFilterCondition newCondition = GetConditionFromGUI();
			if (newCondition == null)
			{
				return;
			}
			// The new condition is appended to the end of the bound list.
			myFilter.Conditions.Add(newCondition);
			//refresh
			dgvConditions.DataSource = null;
			// Clearing and reassigning DataSource makes the grid rebuild its rows from the list,
			// so the new condition appears.
			dgvConditions.DataSource = myFilter.Conditions;
			//if this is the first condition, select it
			if (dgvConditions.Rows.Count == 1)
				dgvConditions.BindingContext = new BindingContext();
            //All subsequent items should be automatically selected
            dgvConditions.ClearSelection();
            // Selecting the new last row raises SelectionChanged, which loads it into the editor
            // and enables Change and Remove.
            dgvConditions.Rows[dgvConditions.Rows.Count - 1].Selected = true;

			// A condition was just added, so MyFilter is non-null here and OK becomes enabled.
			this.btnOk.Enabled = (this.MyFilter != null) && (this.MyFilter.Conditions.Count > 0);
		}

		private void btnChange_Click(object sender, System.EventArgs e)
		{
			if (dgvConditions.SelectedRows.Count == 0)
				return;

			TMFilterCondition newCondition = GetConditionFromGUI();
			if (newCondition == null)
			{
				return;
			}
            // The row's bound object is found in the list and replaced at the same index, so the
            // condition keeps its position in the filter.
            TMFilterCondition fc = dgvConditions.SelectedRows[0].DataBoundItem as TMFilterCondition;
			if (fc == null)
				return;

			// If the bound item is not found, nothing is replaced, but the grid is still rebound.
			for (int i = 0; i < myFilter.Conditions.Count; ++i)
			{
				if (fc == (myFilter.Conditions[i]))
				{
					myFilter.Conditions[i] = newCondition;
					break;
				}
			}

			//refresh
			dgvConditions.DataSource = null;
			dgvConditions.DataSource = myFilter.Conditions;
		}

		private void btnRemove_Click(object sender, System.EventArgs e)
		{
			if (dgvConditions.SelectedRows.Count == 0)
				return;

            TMFilterCondition condition = dgvConditions.SelectedRows[0].DataBoundItem as TMFilterCondition;
			// Removes the selected condition object from the list; the rebind below drops its row.
			myFilter.Conditions.Remove(condition);
			//refresh
			dgvConditions.DataSource = null;
			dgvConditions.DataSource = myFilter.Conditions;

			// Removing the last condition makes MyFilter null and disables OK.
			this.btnOk.Enabled = (this.MyFilter != null) && (this.MyFilter.Conditions.Count > 0);
		}

		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			// Opens the help file at this dialog's topic page.
			RentaZo.Controls.HelpHelper.ShowHelp(AppDefines.HelpFileName, "Filter_properties_dialog.html");
		}

		protected override void Dispose(bool disposing)
		{
			// Releases the designer components before the base form's own cleanup.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout. listValues, txtValue1 and dtpValue1 share location (340, 220), and
		/// txtValue2 and dtpValue2 share (488, 220), which is why the value controls must be shown
		/// one set at a time. OK starts disabled, and the penalty box has a minimum of 1.
		/// </summary>
		private void InitializeComponent()
		{
			this.dgvConditions = new RentaZo.Controls.DataGridViewEx();
			this.colCondition = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.label1 = new System.Windows.Forms.Label();
			this.txtFieldName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.cmbCondition = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.cmbType = new System.Windows.Forms.ComboBox();
			this.txtValue1 = new System.Windows.Forms.TextBox();
			this.txtValue2 = new System.Windows.Forms.TextBox();
			this.listValues = new System.Windows.Forms.ListBox();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnChange = new System.Windows.Forms.Button();
			this.btnRemove = new System.Windows.Forms.Button();
			this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
			this.btnHelp = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.dtpValue1 = new System.Windows.Forms.DateTimePicker();
			this.dtpValue2 = new System.Windows.Forms.DateTimePicker();
			this.btnRemoveListItem = new System.Windows.Forms.Button();
			this.btnChangeListItem = new System.Windows.Forms.Button();
			this.btnAddListItem = new System.Windows.Forms.Button();
			this.numPenalty = new System.Windows.Forms.NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.dgvConditions)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numPenalty)).BeginInit();
			this.SuspendLayout();
			// 
			// dgvConditions
			// 
			this.dgvConditions.AllowUserToAddRows = false;
			this.dgvConditions.AllowUserToDeleteRows = false;
			this.dgvConditions.AllowUserToResizeColumns = false;
			this.dgvConditions.AllowUserToResizeRows = false;
			this.dgvConditions.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dgvConditions.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dgvConditions.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
			this.dgvConditions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.dgvConditions.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.colCondition});
			this.dgvConditions.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.dgvConditions.GridColor = System.Drawing.Color.Lavender;
			this.dgvConditions.Location = new System.Drawing.Point(8, 8);
			this.dgvConditions.Name = "dgvConditions";
			this.dgvConditions.ReadOnly = true;
			this.dgvConditions.RowHeadersVisible = false;
			this.dgvConditions.RowHeadersWidth = 20;
			this.dgvConditions.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.dgvConditions.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvConditions.Size = new System.Drawing.Size(620, 184);
			this.dgvConditions.StandardTab = true;
			this.dgvConditions.TabIndex = 0;
			this.dgvConditions.SelectionChanged += new System.EventHandler(this.dgvConditions_SelectionChanged);
			// 
			// colCondition
			// 
			this.colCondition.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.colCondition.HeaderText = "Condition";
			this.colCondition.Name = "colCondition";
			this.colCondition.ReadOnly = true;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 196);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(136, 20);
			this.label1.TabIndex = 1;
			this.label1.Text = "Field na&me";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtFieldName
			// 
			this.txtFieldName.Location = new System.Drawing.Point(144, 196);
			this.txtFieldName.Name = "txtFieldName";
			this.txtFieldName.Size = new System.Drawing.Size(184, 20);
			this.txtFieldName.TabIndex = 2;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(344, 196);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(136, 20);
			this.label2.TabIndex = 3;
			this.label2.Text = "Field &type";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmbCondition
			// 
			this.cmbCondition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbCondition.FormattingEnabled = true;
			this.cmbCondition.Location = new System.Drawing.Point(144, 220);
			this.cmbCondition.Name = "cmbCondition";
			this.cmbCondition.Size = new System.Drawing.Size(184, 21);
			this.cmbCondition.TabIndex = 6;
			this.cmbCondition.SelectedIndexChanged += new System.EventHandler(this.cmbCondition_SelectedIndexChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 220);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(136, 20);
			this.label3.TabIndex = 5;
			this.label3.Text = "Cond&ition";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmbType
			// 
			this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbType.FormattingEnabled = true;
			this.cmbType.Location = new System.Drawing.Point(488, 196);
			this.cmbType.Name = "cmbType";
			this.cmbType.Size = new System.Drawing.Size(140, 21);
			this.cmbType.TabIndex = 4;
			this.cmbType.SelectedIndexChanged += new System.EventHandler(this.cmbType_SelectedIndexChanged);
			// 
			// txtValue1
			// 
			this.txtValue1.Location = new System.Drawing.Point(340, 220);
			this.txtValue1.Name = "txtValue1";
			this.txtValue1.Size = new System.Drawing.Size(140, 20);
			this.txtValue1.TabIndex = 7;
			// 
			// txtValue2
			// 
			this.txtValue2.Location = new System.Drawing.Point(488, 220);
			this.txtValue2.Name = "txtValue2";
			this.txtValue2.Size = new System.Drawing.Size(140, 20);
			this.txtValue2.TabIndex = 8;
			// 
			// listValues
			// 
			this.listValues.FormattingEnabled = true;
			this.listValues.IntegralHeight = false;
			this.listValues.Location = new System.Drawing.Point(340, 220);
			this.listValues.Name = "listValues";
			this.listValues.Size = new System.Drawing.Size(142, 105);
			this.listValues.TabIndex = 7;
			this.listValues.SelectedIndexChanged += new System.EventHandler(this.listValues_SelectedIndexChanged);
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(8, 300);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(104, 24);
			this.btnAdd.TabIndex = 11;
			this.btnAdd.Text = "&Add";
			this.btnAdd.UseVisualStyleBackColor = true;
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnChange
			// 
			this.btnChange.Location = new System.Drawing.Point(116, 300);
			this.btnChange.Name = "btnChange";
			this.btnChange.Size = new System.Drawing.Size(104, 24);
			this.btnChange.TabIndex = 12;
			this.btnChange.Text = "Cha&nge";
			this.btnChange.UseVisualStyleBackColor = true;
			this.btnChange.Click += new System.EventHandler(this.btnChange_Click);
			// 
			// btnRemove
			// 
			this.btnRemove.Location = new System.Drawing.Point(224, 300);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(104, 24);
			this.btnRemove.TabIndex = 13;
			this.btnRemove.Text = "&Remove";
			this.btnRemove.UseVisualStyleBackColor = true;
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// horizontalLine1
			// 
			this.horizontalLine1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.horizontalLine1.Location = new System.Drawing.Point(8, 331);
			this.horizontalLine1.Name = "horizontalLine1";
			this.horizontalLine1.Size = new System.Drawing.Size(620, 12);
			this.horizontalLine1.TabIndex = 15;
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnHelp.Location = new System.Drawing.Point(540, 347);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(88, 23);
			this.btnHelp.TabIndex = 18;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(448, 347);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 17;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnOk.Enabled = false;
			this.btnOk.Location = new System.Drawing.Point(356, 347);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(88, 23);
			this.btnOk.TabIndex = 16;
			this.btnOk.Text = "&OK";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 244);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(136, 20);
			this.label4.TabIndex = 9;
			this.label4.Text = "&Penalty";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(196, 244);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(40, 20);
			this.label5.TabIndex = 14;
			this.label5.Text = "%";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// dtpValue1
			// 
			this.dtpValue1.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtpValue1.Location = new System.Drawing.Point(340, 220);
			this.dtpValue1.Name = "dtpValue1";
			this.dtpValue1.Size = new System.Drawing.Size(140, 20);
			this.dtpValue1.TabIndex = 7;
			// 
			// dtpValue2
			// 
			this.dtpValue2.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtpValue2.Location = new System.Drawing.Point(488, 220);
			this.dtpValue2.Name = "dtpValue2";
			this.dtpValue2.Size = new System.Drawing.Size(140, 20);
			this.dtpValue2.TabIndex = 8;
			// 
			// btnRemoveListItem
			// 
			this.btnRemoveListItem.Location = new System.Drawing.Point(488, 300);
			this.btnRemoveListItem.Name = "btnRemoveListItem";
			this.btnRemoveListItem.Size = new System.Drawing.Size(140, 24);
			this.btnRemoveListItem.TabIndex = 21;
			this.btnRemoveListItem.Text = "Remove Item";
			this.btnRemoveListItem.UseVisualStyleBackColor = true;
			this.btnRemoveListItem.Click += new System.EventHandler(this.btnRemoveListItem_Click);
			// 
			// btnChangeListItem
			// 
			this.btnChangeListItem.Location = new System.Drawing.Point(488, 272);
			this.btnChangeListItem.Name = "btnChangeListItem";
			this.btnChangeListItem.Size = new System.Drawing.Size(140, 24);
			this.btnChangeListItem.TabIndex = 20;
			this.btnChangeListItem.Text = "Change Item";
			this.btnChangeListItem.UseVisualStyleBackColor = true;
			this.btnChangeListItem.Click += new System.EventHandler(this.btnChangeListItem_Click);
			// 
			// btnAddListItem
			// 
			this.btnAddListItem.Location = new System.Drawing.Point(488, 244);
			this.btnAddListItem.Name = "btnAddListItem";
			this.btnAddListItem.Size = new System.Drawing.Size(140, 24);
			this.btnAddListItem.TabIndex = 19;
			this.btnAddListItem.Text = "Add Item";
			this.btnAddListItem.UseVisualStyleBackColor = true;
			this.btnAddListItem.Click += new System.EventHandler(this.btnAddListItem_Click);
			// 
			// numPenalty
			// 
			this.numPenalty.Location = new System.Drawing.Point(144, 246);
			this.numPenalty.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.numPenalty.Name = "numPenalty";
			this.numPenalty.Size = new System.Drawing.Size(50, 20);
			this.numPenalty.TabIndex = 22;
			this.numPenalty.Value = new decimal(new int[] {
			1,
			0,
			0,
			0});
			// 
			// TMEditFilterForm
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(636, 378);
			this.Controls.Add(this.numPenalty);
			this.Controls.Add(this.btnRemoveListItem);
			this.Controls.Add(this.btnChangeListItem);
			this.Controls.Add(this.btnAddListItem);
			this.Controls.Add(this.dtpValue2);
			this.Controls.Add(this.dtpValue1);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.horizontalLine1);
			this.Controls.Add(this.btnRemove);
			this.Controls.Add(this.btnChange);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.listValues);
			this.Controls.Add(this.txtValue2);
			this.Controls.Add(this.txtValue1);
			this.Controls.Add(this.cmbType);
			this.Controls.Add(this.cmbCondition);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.txtFieldName);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.dgvConditions);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TMEditFilterForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Filter properties";
			((System.ComponentModel.ISupportInitialize)(this.dgvConditions)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numPenalty)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

        /// <summary>
        /// Wraps an operator as a combo item, so the combo shows localized text while the handlers
        /// read the op field back.
        /// </summary>
        public class OperatorObject
        {
            /// <summary>
            /// Compared directly with TMFilterCondition.Operator when a grid row is loaded into the
            /// editor.
            /// </summary>
            public TMFilterOperators op;
            public OperatorObject(TMFilterOperators myOperator)
            {
                op = myOperator;
            }

            public override string ToString()
            {
                // The operator's resource text is formatted with an empty string and two "..." as
                // its arguments, and the result is what the operator combo displays.
                return string.Format(RentaZoResourceManager.Instance.GetTrickyString("TMFilter.Operator." + op.ToString()), "", "...", "...");
            }
        }


	}
}
