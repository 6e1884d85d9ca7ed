/*
 * Keeps an editable XLIFF converter configuration behind a two-tab settings control: two
 * radio-button pairs each drive one boolean, and two grids are bound to the config's import and
 * export status-mapping lists. The ViewState setter copies an incoming config into a private
 * working instance, rebinds the grids, syncs the radio buttons and then resets the change flag.
 * The event handlers write user edits back into that instance and report a change. The getter
 * hands out a copy, so callers never hold the working instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using static Bridarix.Utils.GUI.ControlLocalizerBase;

namespace RentaZo.DocConverters.XliffDoc
{
    [RentaZo.DocConverterFramework.Sdk.UI.Control(typeof(XliffDocConverterConfig))]
    public partial class XliffDocConfigControl : ParagraphBasedConfigControlBase
    {
        /// <summary>
        /// Working copy that every handler and grid edits; the ViewState setter replaces it.
        /// </summary>
        private XliffDocConverterConfig internalViewState = new XliffDocConverterConfig();

        public XliffDocConfigControl()
        {
            InitializeComponent();

            ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            List<RentaZoStates> states = new List<RentaZoStates>();
            // Reflection turns each public static ushort field of TranslationStates into a combo
            // entry whose stored value is the field name and whose shown text is a localized
            // string keyed by "POFilter.TranslationStates." plus that name.
            foreach (FieldInfo fi in typeof(TranslationStates).GetFields())
            {
                if (fi.IsStatic && fi.FieldType == typeof(ushort))
                {
                    states.Add(
                        new RentaZoStates() {
                            UglyName = fi.Name,
                            PrettyName = RentaZoResourceManager.Instance.GetString("POFilter.TranslationStates." + fi.Name)
                        }
                    );
                }
            }
            dgvcRentazoEmpty.DataSource = states;
            dgvcRentazoEmpty.DisplayMember = "PrettyName";
            dgvcRentazoEmpty.ValueMember = "UglyName";

            // Both combo columns share the same list, so empty and non-empty segments offer
            // identical choices.
            dgvcRentazoNonEmpty.DataSource = states;
            dgvcRentazoNonEmpty.DisplayMember = "PrettyName";
            dgvcRentazoNonEmpty.ValueMember = "UglyName";

            this.dgvImportMapping.DataSource =
                this.internalViewState.XliffDocRentaZoStateMapping;

            this.dgvExportMapping.DataSource =
                this.internalViewState.rentaZoXliffDocStateMapping;

            ResetChanged();
        }

        internal class RentaZoStates
        {
            public string UglyName { get; set; }
            public string PrettyName { get; set; }
        }

        public override ParagraphBasedConverterConfigBase ViewState
        {
            get
            {
                XliffDocConverterConfig result = new XliffDocConverterConfig();
                // A fresh object is filled, so changes a caller makes to the result don't reach
                // the grids.
                result.CopyData(this.internalViewState);
                return result;
            }
            set
            {
                if (this.internalViewState == null)
                {
                    throw new ArgumentException();
                }

                this.internalViewState = new XliffDocConverterConfig();
                this.internalViewState.CopyData(value as XliffDocConverterConfig);

                // UpdateUIState sets Checked on the radio buttons, and their handlers call
                // OnChanged, so ResetChanged must come last or loading a config would look like a
                // user edit.
                this.UpdateDataSources();
                this.UpdateUIState();
                this.ResetChanged();
            }
        }

        /// <summary>
        /// Each pair is set from one boolean; the CheckedChanged handlers write back the same
        /// value, so the round trip leaves the config unchanged.
        /// </summary>
        private void UpdateUIState()
        {
            this.rbImportAsLocked.Checked = this.internalViewState.ImportNoTransUnits;
            this.rbDoNotImport.Checked = !this.internalViewState.ImportNoTransUnits;
            this.rbImportAsOne.Checked = this.internalViewState.ImportAsOneDocument;
            this.rbImportAsIndividual.Checked = !this.internalViewState.ImportAsOneDocument;
        }

        /// <summary>
        /// Rebinding is needed after the setter swaps in a new config, otherwise the grids keep
        /// showing the old instance's lists.
        /// </summary>
        private void UpdateDataSources()
        {
            this.dgvImportMapping.DataSource = this.internalViewState.XliffDocRentaZoStateMapping;
            this.dgvExportMapping.DataSource = this.internalViewState.rentaZoXliffDocStateMapping;
        }

        /// <summary>
        /// Shared by both buttons of the pair; it always reads rbImportAsLocked, so either button's
        /// event gives the same result.
        /// </summary>
        private void rbImportAsLocked_CheckedChanged(object sender, EventArgs e)
        {
            this.internalViewState.ImportNoTransUnits = this.rbImportAsLocked.Checked;
            this.OnChanged(sender, e);
        }

        private void rbImportAsOneDocument_CheckedChanged(object sender, EventArgs e)
        {
            this.internalViewState.ImportAsOneDocument = this.rbImportAsOne.Checked;
            this.OnChanged(sender, e);
        }

        private void dgvImportMapping_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // The cast requires the grid to be bound to this list type, otherwise it throws
            // InvalidCastException.
            this.internalViewState.XliffDocRentaZoStateMapping = (BindingList<XliffDocStateRentaZoStateMapping>)
                this.dgvImportMapping.DataSource;
            // Row index -1 is the header row, so only edits to data rows count as changes.
            if (e.RowIndex > -1)
            {
                OnChanged(sender, e);
            }
        }

        private void dgvExportMapping_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            this.internalViewState.rentaZoXliffDocStateMapping = (BindingList<RentaZoStateXliffDocStateMapping>)
                this.dgvExportMapping.DataSource;
            if (e.RowIndex > -1)
            {
                OnChanged(sender, e);
            }
        }
    }
}
