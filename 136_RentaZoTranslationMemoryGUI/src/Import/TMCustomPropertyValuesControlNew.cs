/*
 * Builds a scrolling two-column editor for a translation memory entry's custom metadata. For each
 * field in the metadata scheme it adds a label and an input control, writes user edits back into
 * the shared Values object and raises Changed. Setting TMScheme marks the layout dirty, so the
 * next UpdateView rebuilds every control; setting Values only refreshes the existing controls.
 * Input controls are named with a three-character prefix plus the field's position in the scheme's
 * FieldNames, and every handler recovers the field by parsing that suffix, so the field order must
 * stay fixed between rebuilds. The signalChange flag is cleared while controls are filled in code,
 * so those updates do not echo back into Values or Changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using RentaZo.CommonControls;
using RentaZo.TranslationMemory.Common;
using RentaZo.Utils.Gui;
using RentaZo.Controls;
using Bridarix.Utils;
using System.Reflection;
using RentaZo.Common;
using RentaZo.TranslationMemory;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.TranslationMemory.GUI.Import
{
    [DesignerCategory("UserControl")]
    public partial class TMCustomPropertyValuesControlNew : UserControl
    {
        #region VARS

        /// <summary>
        /// X position of the label column, which is 2 after construction outside the designer.
        /// Setting it through the property lays out the existing controls again.
        /// </summary>
        int firstColumnOffset;
        /// <summary>
        /// X position of the input column. 0 means the label width is measured from the longest
        /// field name instead, and setColumns then leaves positions alone.
        /// </summary>
        int secondColumnOffset;
        TMMetaScheme tmScheme;
        /// <summary>
        /// Entry metadata edited in place: each handler removes the field's property and re-adds
        /// it, or leaves it removed when the input is empty.
        /// </summary>
        TMEntryMetadata values = new TMEntryMetadata();
        List<string> overrideFieldNames = new List<string>();
        /// <summary>
        /// The current culture's short date and short time patterns joined by a space, used by the
        /// pickers and their overlay boxes; for example en-US gives "M/d/yyyy h:mm tt".
        /// </summary>
        string dtFormat;

        /// <summary>
        /// Set by the TMScheme setter and cleared at the end of UpdateView, so only the first
        /// UpdateView after a scheme change rebuilds the controls.
        /// </summary>
        bool hasSchemeChanged;

        /// <summary>
        /// Sentinel meaning no date is stored: createDateTimePicker then shows the current time in
        /// the picker but leaves the overlay text empty.
        /// </summary>
        DateTime defaultDate = new DateTime(9998, 12, 31);

        /// <summary>
        /// Name prefix of field labels; setColumns uses it to tell labels from input controls.
        /// </summary>
        const string LBLNAME = "fieldLabel";

        /// <summary>
        /// False while controls are filled from Values. While it is false, every edit handler
        /// returns early; dtp_ValueChanged returns only after syncing the overlay text.
        /// </summary>
        bool signalChange;
        /// <summary>
        /// Pixel width of the longest field name, used as the label width when SecondColumnOffset
        /// is 0.
        /// </summary>
        int longestLabelLength;
        /// <summary>
        /// Set on each keystroke in a text or date box and cleared after a successful save. The
        /// Leave handlers retry the save only while it is still set, for example after rejected
        /// input. One flag serves all boxes.
        /// </summary>
        bool txtChanged;

        const int SB_VERT = 1;
        const int SB_HORZ = 0;

        #endregion

        #region PUBLIC PROPERITES AND INITIALIZATION

        public enum GUIModes
        {
            Confirm,
            TMXImport
        }

        /// <summary>
        /// X loc of fields
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int FirstColumnOffset
        {
            get { return firstColumnOffset; }
            set
            {
                firstColumnOffset = value;
                // Lays out the existing controls again; this has no effect while
                // SecondColumnOffset is 0.
                setColumns();
            }
        }

        /// <summary>
        /// X loc of fields
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SecondColumnOffset
        {
            get { return secondColumnOffset; }
            set
            {
                secondColumnOffset = value;
                setColumns();
            }
        }

        /// <summary>
        /// The TM's metadata scheme
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TMMetaScheme TMScheme
        {
            get { return tmScheme; }
            set
            {
                tmScheme = value;
                hasSchemeChanged = true;
                // Rebuilds all controls, since hasSchemeChanged is now true. The scheme must be
                // non-null here because loadScheme enumerates its fields.
                UpdateView();
            }
        }

        /// <summary>
        /// The TM entry's metadata
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TMEntryMetadata Values
        {
            get { return values; }
            set
            {
                values = value;
                // Only refreshes the existing controls unless a scheme change is pending, so
                // TMScheme has to be set before Values.
                UpdateView();
            }
        }

        /// <summary>
        /// Fields that will have text color changed to red
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<string> OverrideFieldNames
        {
            get { return overrideFieldNames; }
            set { overrideFieldNames = value; }
        }

        [Category("Behavior"), Description("If true, the 'Override value from TMX file' label is shown")]
        public GUIModes GUIMode { private get; set; }

        public delegate void CustomMetaChangedHandler(String name, TMPropertyTypes type, Object value);
        /// <summary>
        /// Raised after a user edit is written to Values, with the field name, its type and the new
        /// value. The value is null when a text, date or single-select field is cleared, while a
        /// multi-select always passes its list, possibly empty.
        /// </summary>
        public event CustomMetaChangedHandler Changed;

        #endregion

        #region PROTECTED

        public TMCustomPropertyValuesControlNew()
        {
            InitializeComponent();

            // In the designer no localization, date format or offset is set up, so dtFormat stays
            // null there.
            if (DesignHelper.IsDesigning()) return;
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            dtFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            // SecondColumnOffset is still 0 here, so the setColumns call made by the setter
            // returns at once.
            FirstColumnOffset = 2;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (DesignHelper.IsDesigning()) return;
            // The TMScheme setter has already cleared hasSchemeChanged, so this only copies values
            // into the existing controls.
            if (tmScheme != null)
                UpdateView();
        }


        /// <summary>
        /// Send signal whenever meta value changes
        /// </summary>
        /// <param name="name">Name of the value</param>
        /// <param name="type">Type of the value</param>
        /// <param name="value">The value itself</param>
        private void onChanged(String name, TMPropertyTypes type, Object value)
        {
            if (Changed != null)
                Changed(name, type, value);
        }

        #endregion

        /// <summary>
        /// Rebuilds the control set from the scheme. It measures the label width if needed,
        /// disposes every current child control, then stacks one label and one input per field from
        /// top to bottom, filling each from Values with signalChange off.
        /// </summary>
        private void loadScheme()
        {
            // Set secondcolumn to default when not passed via initialisation
            if (SecondColumnOffset == 0)
                calculateLongestLabelLength();

            // Keeps the change handlers from firing back into Values while the selections and
            // texts below are set.
            signalChange = false;

            // Remove all controls
            var ctrls = new List<Control>();
            // Children are all detached from Controls first, walking from the end so indexes stay
            // valid, and only then disposed.
            for (int i = Controls.Count - 1; i >= 0; i--)
            {
                ctrls.Add(Controls[i]);
                Controls.RemoveAt(i);
            }
            for (int i = ctrls.Count - 1; i >= 0; i--)
            {
                ctrls[i].Dispose();
                ctrls[i] = null;
            }
            ctrls.Clear();
            ctrls = null;

            // Recreate controls
            int left = FirstColumnOffset,
                top = 0,
                tabIx = 0;

            // k is both the tab order and the name suffix of the field's controls; for example the
            // third field's text box is named txt2 and its label fieldLabel2.
            for (int k = 0; k < tmScheme.FieldNames.Count(); k++)
            {
                String field = tmScheme.FieldNames.ElementAt(k);
                switch (tmScheme[field].PropertyType)
                {
                    case TMPropertyTypes.FixedString:
                    case TMPropertyTypes.FreeString:
                        // A field with no stored value shows as empty text.
                        TextBox txt = createTextBox(field, k, values.IsDefined(field) ? values[field].ValueAsString() : "", left, top, tabIx);
                        top += txt.Height + 2;
                        break;
                    case TMPropertyTypes.Date:
                        // A stored date is cast straight from the property's Value. A missing one
                        // passes defaultDate, so the picker leaves its overlay text empty.
                        DateTimePicker dtp = createDateTimePicker(field, k, values.IsDefined(field) ? (DateTime)values[field].Value : defaultDate, left, top, tabIx);
                        top += dtp.Height + 1;
                        break;
                    case TMPropertyTypes.Select:
                        // A stored value that matches no ValueSet entry leaves the combo with no
                        // selection; a missing value selects the leading empty item.
                        ComboBox cmb = createComboBox(field, k, tmScheme[field].ValueSet, left, top, tabIx);
                        if (values.IsDefined(field))
                        {
                            for (int i = 0; i < tmScheme[field].ValueSet.Count; i++)
                            {
                                // Matching is by string, so the stored value must equal a ValueSet
                                // entry exactly.
                                if (tmScheme[field].ValueSet[i] == values[field].ValueAsString())
                                {
                                    cmb.SelectedIndex = i + 1; // Add 1 for the empty item at the first place - MANDATORY SELECT PROPERTIES WILL HAVE USELESS ITEM
                                    break;
                                }
                            }
                        }
                        else
                        {
                            cmb.SelectedIndex = 0;
                        }
                        top += cmb.Height + 1;
                        break;
                    case TMPropertyTypes.MultiSelect:
                        // List items are added in ValueSet order, so ValueSet index i is also list
                        // index i when selections are restored.
                        ListBox lst = createListBox(field, k, tmScheme[field].ValueSet, left, top, tabIx);
                        if (values.IsDefined(field))
                        {
                            var selectedValues = values[field].Value as List<string>;
                            for (int i = 0; i < tmScheme[field].ValueSet.Count; i++)
                            {
                                // selectedValues comes from Value as a string list; stored entries
                                // that are not in the ValueSet are ignored.
                                if (selectedValues.Contains(tmScheme[field].ValueSet[i]))
                                    lst.SetSelected(i, true);
                            }
                        }
                        top += lst.Height + 2;
                        break;
                    default:
                        throw new ApplicationException("Unknown propery type.");
                }
                tabIx++;
            }
            // From here on the handlers write to Values again.
            signalChange = true;
        }

        /// <summary>
        /// Refreshes the controls built by loadScheme from the current Values without recreating
        /// them. It looks up each control by prefix plus field position, so it needs the same
        /// scheme that built them.
        /// </summary>
        private void updateControlsForScheme()
        {
            signalChange = false;
            for (int i = 0; i < tmScheme.FieldNames.Count(); i++)
            {
                // The position suffix shared by all of this field's controls.
                String index = i.ToString();
                String fieldName = tmScheme.FieldNames.ElementAt(i);
                switch (tmScheme[fieldName].PropertyType)
                {
                    case TMPropertyTypes.FixedString:
                    case TMPropertyTypes.FreeString:
                        if (values.IsDefined(fieldName))
                        {
                            ((TextBox)Controls["txt" + index]).Text = values[fieldName].ValueAsString();
                        }
                        else
                        {
                            ((TextBox)Controls["txt" + index]).Text = String.Empty;
                        }
                        break;
                    case TMPropertyTypes.Date:
                        DateTimePicker dtp = (DateTimePicker)Controls["dtp" + index];
                        if (values.IsDefined(fieldName))
                        {
                            // Here the stored date goes through its string form, while loadScheme
                            // casts the Value.
                            DateTime d = DateTime.Parse(values[fieldName].ValueAsString());
                            ((TextBox)Controls["dtx" + index]).Text = values[fieldName].ValueAsString();

                            // Dates outside the picker's range are shown only in the overlay box.
                            // If the picker value changes, dtp_ValueChanged runs and rewrites the
                            // overlay in dtFormat, even with signalChange off.
                            if (d >= dtp.MinDate && d <= dtp.MaxDate)
                                dtp.Value = d;
                        }
                        else
                        {
                            // Setting the picker raises dtp_ValueChanged, which fills the overlay
                            // with the current time; clearing the overlay afterwards is what
                            // leaves it empty.
                            dtp.Value = DateTime.UtcNow.ToLocalTime();
                            ((TextBox)Controls["dtx" + index]).Text = String.Empty;
                        }
                        break;
                    case TMPropertyTypes.Select:
                        if (values.IsDefined(fieldName))
                        {
                            // Items holds the leading empty entry, so IndexOf already includes the
                            // offset. A value not among the items gives -1, which clears the
                            // selection.
                            int idx = ((ComboBox)Controls["cmb" + index]).Items.IndexOf(values[fieldName].ValueAsString());
                            ((ComboBox)Controls["cmb" + index]).SelectedIndex = idx;
                        }
                        else
                        {
                            ((ComboBox)Controls["cmb" + index]).SelectedIndex = 0;
                        }
                        break;
                    case TMPropertyTypes.MultiSelect:
                        if (!values.IsDefined(fieldName)) ((ListBox)Controls["lst" + index]).ClearSelected();
                        else
                        {
                            ListBox lst = (ListBox)Controls["lst" + index];
                            lst.ClearSelected();

                            if (values.IsDefined(fieldName))
                            {
                                // Items are matched by ValueSet position, as in loadScheme.
                                var selectedValues = values[fieldName].Value as List<string>;
                                for (int j = 0; j < tmScheme[fieldName].ValueSet.Count; j++)
                                {
                                    if (selectedValues.Contains(tmScheme[fieldName].ValueSet[j]))
                                        lst.SetSelected(j, true);
                                }
                            }
                        }
                        break;
                    default:
                        throw new ApplicationException("Unknown propery type.");
                }
            }
            signalChange = true;
        }

        /// <summary>
        /// Public entry point: it rebuilds after a scheme change and otherwise refreshes the
        /// values. Either way the pending scheme change is consumed.
        /// </summary>
        public void UpdateView()   
        {
            if (hasSchemeChanged)
                loadScheme();
            else updateControlsForScheme();

            hasSchemeChanged = false;
        }

        /// <summary>
        /// Applies fixed column offsets to every child. Labels span from FirstColumnOffset to 2
        /// pixels before SecondColumnOffset; all other controls start at SecondColumnOffset and end
        /// 4 pixels short of the right edge. Example: offsets 2 and 120 on a 444-wide control give
        /// labels 116 wide and inputs 320 wide.
        /// </summary>
        private void setColumns()
        {
            if (SecondColumnOffset == 0) return;

            foreach (Control c in Controls)
            {
                if (c.Name.StartsWith(LBLNAME))
                {
                    c.Left = FirstColumnOffset;
                    c.Width = SecondColumnOffset - c.Left - 2;
                }
                else
                {
                    c.Left = SecondColumnOffset;
                    c.Width = Width - SecondColumnOffset - 4;
                }
            }
        }

        #region Control creation

        /// <summary>
        /// Adds a fixed-size label; a width of 0 falls back to the text's preferred width.
        /// </summary>
        private Label createLabel(String value, String name, int left, int top, int width)
        {
            Label lbl = new Label();
            lbl.AutoSize = false;
            lbl.Text = value;
            lbl.Top = top;
            lbl.Left = left;
            lbl.Width = width == 0 ? lbl.PreferredWidth : width;
            lbl.TextAlign = ContentAlignment.MiddleLeft;
            lbl.Name = name;

            this.Controls.Add(lbl);
            return lbl;
        }

        private TextBox createTextBox(String field, int index, String value, int left, int top, int tabIx)
        {
            // The label width is the measured longest name when no second column is set, otherwise
            // the offset itself, so the input starts at left plus that width plus 2.
            int TmpColMaxWidth = SecondColumnOffset == 0 ? longestLabelLength : SecondColumnOffset;

            Label lbl = createLabel(field, LBLNAME + index.ToString(), left, top, TmpColMaxWidth);

            TextBox txt = new TextBox();
            txt.Name = "txt" + index.ToString();
            txt.Text = value == null ? "" : value;
            txt.Left = lbl.Right + 2; // + 2 for space
            txt.Width = Width - txt.Left - 4; // - 4 for scrollbar
            // Centers the box vertically on its label.
            txt.Top = top + lbl.Height / 2 - txt.Height / 2;
            txt.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            txt.TabIndex = tabIx;

            this.Controls.Add(txt);

            // The text is saved on every keystroke; Leave retries only when the last save was
            // rejected.
            txt.Leave += new EventHandler(txt_Leave);
            txt.TextChanged += new EventHandler(txt_TextChanged);


            return txt;
        }

        private ListBox createListBox(String field, int index, List<String> values, int left, int top, int tabIx)
        {
            int TmpColMaxWidth = SecondColumnOffset == 0 ? longestLabelLength : SecondColumnOffset;

            Label lbl = createLabel(field, LBLNAME + index.ToString(), left, top, TmpColMaxWidth);

            ListBox lst = new ListBox();
            lst.Name = "lst" + index.ToString();
            if (values != null)
            {
                foreach (String value in values)
                {
                    lst.Items.Add(value);
                }
            }

            lst.FormattingEnabled = true;
            // IntegralHeight together with PreferredHeight sizes the list to show all of its
            // items; MultiExtended lets Shift and Ctrl extend the selection.
            lst.IntegralHeight = true;
            lst.Height = lst.PreferredHeight;
            lst.Left = lbl.Right + 2;
            lst.Width = Width - lst.Left - 4;
            lst.Top = top;
            lst.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            lst.SelectionMode = SelectionMode.MultiExtended;
            lst.TabIndex = tabIx;

            this.Controls.Add(lst);
            lst.SelectedIndexChanged += new EventHandler(lst_SelectedIndexChanged);

            // Owner drawing lets lst_DrawItem paint selected rows with the application's selection
            // color.
            lst.DrawMode = DrawMode.OwnerDrawFixed;
            lst.DrawItem += new DrawItemEventHandler(lst_DrawItem);

            lst.SizeChanged += new EventHandler(lst_SizeChanged);

            return lst;
        }

        private void lst_SizeChanged(object sender, EventArgs e)
        {
            int height = ((ListBox)sender).Width;
        }

        private ComboBox createComboBox(String field, int index, List<String> values, int left, int top, int tabIx)
        {
            int TmpColMaxWidth = SecondColumnOffset == 0 ? longestLabelLength : SecondColumnOffset;

            Label lbl = createLabel(field, LBLNAME + index.ToString(), left, top, TmpColMaxWidth);

            ComboBox cmb = new ComboBox();
            cmb.Name = "cmb" + index.ToString();
            if (values != null)
            {
                // The leading empty entry lets the user clear the field. It is added only when the
                // scheme supplies a value list.
                cmb.Items.Add("");
                foreach (String value in values)
                {
                    cmb.Items.Add(value);
                }
            }

            cmb.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            // DropDownList limits input to the listed values.
            cmb.DropDownStyle = ComboBoxStyle.DropDownList;
            cmb.FormattingEnabled = true;
            cmb.Left = lbl.Right + 2;
            cmb.Width = Width - cmb.Left - 4;
            cmb.Top = top + lbl.Height / 2 - cmb.Height / 2;
            cmb.TabIndex = tabIx;

            cmb.SelectedIndexChanged += new EventHandler(cmb_SelectedIndexChanged);

            this.Controls.Add(cmb);

            return cmb;
        }

        private DateTimePicker createDateTimePicker(String field, int index, DateTime date, int left, int top, int tabIx)
        {
            int TmpColMaxWidth = SecondColumnOffset == 0 ? longestLabelLength : SecondColumnOffset;

            Label lbl = createLabel(field, LBLNAME + index.ToString(), left, top, TmpColMaxWidth);

            DateTimePicker dtp = new DateTimePicker();
            dtp.Name = "dtp" + index.ToString();

            // The picker needs some value even when none is stored, so in that case it shows the
            // local current time.
            if (date != defaultDate)
            {
                dtp.Value = date;
            }
            else
            {
                dtp.Value = DateTime.UtcNow.ToLocalTime();
            }

            // The custom format with dtFormat shows date and time together.
            dtp.Format = DateTimePickerFormat.Custom;
            dtp.CustomFormat = dtFormat;
            dtp.TabIndex = tabIx;

            dtp.Left = lbl.Right + 2;
            dtp.Width = Width - dtp.Left - 4;
            dtp.Top = dtp.Top = top + lbl.Height / 2 - dtp.Height / 2;

            dtp.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;

            this.Controls.Add(dtp);
                        
            dtp.ValueChanged += new EventHandler(dtp_ValueChanged);

            dtp.SizeChanged += new EventHandler(dtp_SizeChanged);

            // dtp_CustomFormat is more bloody unstable than dtp_Format or text
            TextBox txt = new TextBox();
            // A borderless text box named dtx plus the field index is laid over the picker's
            // display area and brought to the front. Users can type a date or empty the box, which
            // the picker alone cannot show, and dtp_ValueChanged writes picked dates back into it.
            txt.Name = "dtx" + index.ToString();
            txt.Height = dtp.ClientSize.Height;
            // Example: a 200-pixel picker gets a 162-pixel box, leaving the right 38 pixels of the
            // picker uncovered.
            txt.Width = dtp.Width - 34 - 4;   // dtp magic number - 4 for scrollbar
            txt.BorderStyle = BorderStyle.None;
            var padding = txt.Margin;
            padding.Left = 1; // Counteract margin problems
            txt.Margin = padding;
            // Empty for a missing date, otherwise the picker's value in dtFormat.
            txt.Text = (date == defaultDate) ? "" : dtp.Value.ToString(dtFormat);
            txt.Left = dtp.Left + 2;
            txt.Top = dtp.Top + dtp.Height / 2 - txt.Height / 2;
            txt.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            txt.Leave += new EventHandler(txtDate_Leave);
            txt.TextChanged += new EventHandler(txtDate_TextChanged);
            txt.SizeChanged += new EventHandler(txt_SizeChanged);

            this.Controls.Add(txt);
            txt.BringToFront();

            return dtp;
        }

        /// <summary>
        /// Keeps the overlay box over its picker when anchoring resizes the picker, using the same
        /// sizing as createDateTimePicker. The name dtpN gives the suffix N, which finds dtxN.
        /// </summary>
        private void dtp_SizeChanged(object sender, EventArgs e)
        {
            DateTimePicker dtp = sender as DateTimePicker;
            String index = dtp.Name.Substring(3, dtp.Name.Length - 3);
            Control txt = Controls["dtx" + index];
            txt.Width = dtp.Width - 34 - 4;
            txt.Left = dtp.Left + 2;
            txt.Top = dtp.Top + dtp.Height / 2 - txt.Height / 2;
        }

        private void txt_SizeChanged(object sender, EventArgs e)
        {
            int herex = (sender as TextBox).Width;
        }

        #endregion

        #region Event handling

        /// <summary>
        /// Selected rows have the Selected flag removed and get the application's selection
        /// background, so DrawBackground paints that color instead of the system highlight. Text is
        /// drawn in black in every state.
        /// </summary>
        private void lst_DrawItem(Object sender, DrawItemEventArgs e)
        {
            // An index of -1 comes with no item to draw, for example in an empty list.
            if (e.Index < 0) return;

            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                e = new DrawItemEventArgs(e.Graphics,
                                          e.Font,
                                          e.Bounds,
                                          e.Index,
                                          e.State ^ DrawItemState.Selected,
                                          e.ForeColor,
                                          RentaZoColors.ListboxSelectionBackground);
            }
            e.DrawBackground();
            e.Graphics.DrawString((sender as ListBox).Items[e.Index].ToString(),
                                  e.Font,
                                  Brushes.Black,
                                  e.Bounds, StringFormat.GenericDefault);
            e.DrawFocusRectangle();
        }

        private void cmb_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores selections set by loadScheme and updateControlsForScheme.
            if (!signalChange) return;

            String cmbName = ((ComboBox)sender).Name;
            // Strips the cmb prefix; for example cmb3 gives 3, the fourth scheme field.
            String cmbIndex = cmbName.Substring(3, cmbName.Length - 3);

            String field = tmScheme.FieldNames.ElementAt(int.Parse(cmbIndex));
            // The leading empty item yields an empty string here.
            String value = ((ComboBox)sender).SelectedItem.ToString();

            // The property is always removed first. Choosing the leading empty item leaves it
            // removed and reports null.
            if (values.IsDefined(field)) values.Remove(field);
            if (!String.IsNullOrEmpty(value))
            {
                values.Add(new TMCustomProperty(TMPropertyTypes.Select, field, value), true);
                onChanged(field, TMPropertyTypes.Select, value);
            }
            else
            {
                onChanged(field, TMPropertyTypes.Select, null);
            }
        }

        private void lst_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!signalChange) return;

            String cmbName = ((ListBox)sender).Name;
            String cmbIndex = cmbName.Substring(3, cmbName.Length - 3);

            String fld = tmScheme.FieldNames.ElementAt(int.Parse(cmbIndex));
            List<String> vals = new List<String>();
            // Selected items are gathered in list order.
            foreach (String v in ((ListBox)sender).SelectedItems)
                vals.Add(v);

            // An empty selection leaves the field undefined, but Changed still receives the empty
            // list rather than null.
            if (values.IsDefined(fld)) values.Remove(fld);
            if (vals.Count != 0)
            {
                values.Add(new TMCustomProperty(TMPropertyTypes.MultiSelect, fld, vals), true);
            }

            onChanged(fld, TMPropertyTypes.MultiSelect, vals);
        }

        private void txt_Leave(object sender, EventArgs e)
        {
            if (!signalChange) return;

            // Only retries a save that did not complete while typing, such as a rejected integer.
            if (!txtChanged) return;

            saveTxtValue((TextBox)sender);
        }

        private void txt_TextChanged(object sender, EventArgs e)
        {
            if (!signalChange) return;

            txtChanged = true;
            // Saving on every keystroke keeps Values in step with the text as it is typed.
            saveTxtValue((TextBox)sender);
        }

        /// <summary>
        /// Converts the box's text by the field's type and stores it. Empty text removes the
        /// property and reports null, FreeString keeps the text, and the other text type must parse
        /// as an integer. Example: "42" is stored as 42, while "4x" shows a warning, puts focus
        /// back in the box and leaves both Values and txtChanged unchanged.
        /// </summary>
        private void saveTxtValue(TextBox txt)
        {
            String name = txt.Name;
            String index = name.Substring(3, name.Length - 3);
            String fld = tmScheme.FieldNames.ElementAt(int.Parse(index));
            int dummy = 0;
            object val;
            TMPropertyTypes ptype = tmScheme[fld].PropertyType;

            if (String.IsNullOrEmpty(txt.Text))
            {
                val = null;
            }
            else
            {
                if (ptype == TMPropertyTypes.FreeString)
                {
                    val = txt.Text;
                }
                else
                {
                    if (int.TryParse(txt.Text, out dummy)) val = dummy;
                    else
                    {
                        string integermsg = string.Format(RentaZoResourceManager.Instance.GetString("TranslationMemory.MetaData.Integer"), txt.Text);
                        string msg = RentaZoResourceManager.Instance.GetString("MessageBox.Warning.Caption");

                        MessageBox.Show(this.ParentForm, integermsg, msg);
                        txt.Focus();
                        return;
                    }
                }
            }

            if (values.IsDefined(fld)) values.Remove(fld);
            if (!String.IsNullOrEmpty(txt.Text))
                values.Add(new TMCustomProperty(ptype, fld, val), true);

            txtChanged = false;
            onChanged(fld, ptype, val);
        }

        /// <summary>
        /// Runs for picker changes even during loading, so the overlay box always shows the picked
        /// value; Values and Changed are touched only when signalChange is set.
        /// </summary>
        private void dtp_ValueChanged(object sender, EventArgs e)
        {
            // realy the best way to cut off milliseconds
            DateTime dt = ((DateTimePicker)sender).Value;
            // Drops the kind, then the milliseconds, then the seconds. Example: 14:37:52.250
            // becomes 14:37:00.
            dt = new DateTime(dt.Ticks, DateTimeKind.Unspecified);
            dt = dt.AddMilliseconds(-dt.Millisecond);
            dt = dt.AddSeconds(-dt.Second);

            String name = ((DateTimePicker)sender).Name;
            String index = name.Substring(3, name.Length - 3);
            String fld = tmScheme.FieldNames.ElementAt(int.Parse(index));

            Control[] ctrl = Controls.Find("dtx" + index.ToString(), false);
            // Overwrites any typed text in the overlay box.
            ctrl[0].Text = dt.ToString(dtFormat);

            if (!signalChange) return;

            if (values.IsDefined(fld)) values.Remove(fld);
            values.Add(new TMCustomProperty(TMPropertyTypes.Date, fld, dt), true);

            onChanged(fld, TMPropertyTypes.Date, dt);
        }

        private void txtDate_Leave(object sender, EventArgs e)
        {
            if (!signalChange) return;
            // Repeats a save that the keystroke handler skipped or rejected, so an unparseable
            // date warns only when the user leaves the box.
            if (!txtChanged) return;
            saveDateValue((TextBox)sender);
        }

        private void txtDate_TextChanged(object sender, EventArgs e)
        {
            if (!signalChange) return;

            txtChanged = true;
            DateTime dummy;
            TextBox txt = (TextBox)sender;
            // Partial input that does not parse yet is not saved while typing, which avoids a
            // warning on every keystroke. Empty text is saved so the value can be cleared.
            if (DateTime.TryParse(txt.Text, out dummy) || String.IsNullOrEmpty(txt.Text))
                saveDateValue((TextBox)sender);
            
        }

        /// <summary>
        /// Stores the typed date, cut to whole minutes like picker values, or removes the field
        /// when the box is empty; it does not move the picker. A parse failure shows a warning,
        /// puts focus back in the box and keeps txtChanged set for the retry on Leave.
        /// </summary>
        private void saveDateValue(TextBox txt)
        {
            String name = txt.Name;
            String index = name.Substring(3, name.Length - 3);
            String fld = tmScheme.FieldNames.ElementAt(int.Parse(index));

            if (!String.IsNullOrEmpty(txt.Text))
            {
                DateTime dt;
                if (!DateTime.TryParse(txt.Text, out dt))
                {
                    string invaliddatemsg = string.Format(RentaZoResourceManager.Instance.GetString("TranslationMemory.MetaData.InvalidDate"), txt.Text);
                    string msg = RentaZoResourceManager.Instance.GetString("MessageBox.Warning.Caption");

                    MessageBox.Show(this.ParentForm, invaliddatemsg, msg);
                    txt.Focus();
                    return;
                }

                // realy the best way to cut off milliseconds
                dt = new DateTime(dt.Ticks, DateTimeKind.Unspecified);
                dt = dt.AddMilliseconds(-dt.Millisecond);
                dt = dt.AddSeconds(-dt.Second);

                if (values.IsDefined(fld)) values.Remove(fld);
                values.Add(new TMCustomProperty(TMPropertyTypes.Date, fld, dt), true);
                onChanged(fld, TMPropertyTypes.Date, dt);
            }
            else if (values.IsDefined(fld))
            {
                // Changed is raised with null only when a stored date was actually removed.
                values.Remove(fld);
                onChanged(fld, TMPropertyTypes.Date, null);
            }
            txtChanged = false;
        }

        #endregion

        #region NotUsed

        /// <summary>
        /// Hides a text box's border and gives it the control's background, shifting it 1 pixel
        /// down and right.
        /// </summary>
        private void deActivateTexBox(TextBox txt)
        {
            if (txt.BorderStyle == BorderStyle.Fixed3D)
            {
                txt.Top += 1;
                txt.Left += 1;
            }
            txt.BackColor = BackColor;
            txt.BorderStyle = BorderStyle.None;
        }

        /// <summary>
        /// Restores the 3D border and the window background, shifting the box 1 pixel up and left
        /// when it had no border.
        /// </summary>
        private void activateTexBox(TextBox txt)
        {
            if (txt.BorderStyle == BorderStyle.None)
            {
                txt.Top -= 1;
                txt.Left -= 1;
            }
            txt.BackColor = SystemColors.Window;
            txt.BorderStyle = BorderStyle.Fixed3D;
        }

        private void txt_MouseHover(object sender, EventArgs e)
        {
            activateTexBox((TextBox)sender);
        }

        private void txt_MouseLeave(object sender, EventArgs e)
        {
            deActivateTexBox((TextBox)sender);
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            activateTexBox((TextBox)sender);
        }

        private void dtp_Enter(object sender, EventArgs e)
        {
            ((DateTimePicker)sender).Visible = true;
        }

        private void dtp_Leave(object sender, EventArgs e)
        {
            ((DateTimePicker)sender).Visible = false;
        }

        private void dtp_MouseHover(object sender, EventArgs e)
        {
            ((DateTimePicker)sender).Visible = true;
        }

        private void dtp_MouseLeave(object sender, EventArgs e)
        {
            ((DateTimePicker)sender).Visible = false;
        }
        #endregion

        // Detemine the longest label length
        private void calculateLongestLabelLength()
        {
            // Picks the field name with the most characters, keeping the first on ties, and
            // measures it with a throwaway label; character count, not pixel width, decides which
            // name is used.
            String tmp = "";
            int charCount = 0;

            foreach (String fld in tmScheme.FieldNames)
                if (fld.Length > charCount)
                {
                    charCount = fld.Length;
                    tmp = fld;
                }

            Label lbl = new Label();
            lbl.AutoSize = false;
            lbl.Text = tmp;
            lbl.Top = 0;
            lbl.Left = 0;
            lbl.Width = lbl.PreferredWidth;

            // With an empty scheme tmp stays empty, giving the preferred width of an empty label.
            longestLabelLength = lbl.Width;
            lbl.Dispose();
        }
    }
}
