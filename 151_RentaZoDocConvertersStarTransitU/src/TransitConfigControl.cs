/*
 * Provides the settings panel for a Transit converter configuration, keeping an owned
 * TransitConverterConfig in step with three checkboxes and five drop-down lists. The constructor
 * fills the lists, pushes their defaults into the config through onChanged and then clears the
 * changed state. User edits flow from wired control events through onChanged into the config and
 * out to listeners via OnChanged. The ViewState setter copies an outside config in and calls
 * update to move its values back onto the controls. The isUpdating flag keeps these two directions
 * from feeding into each other.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using RentaZo.DocConverters.StarTransit;
using RentaZo.Common;
using RentaZo.Utils.Gui;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.DocConverters.StarTransit.UI
{
	/// <summary>
	/// This is the UI for a DocumentConverter configuration dialog.
	/// </summary>
	// make it possible to drop this control in designer
	[DesignerCategory("UserControl")]
	[Control(typeof(TransitConverterConfig))]
    public partial class TransitConfigControl : ParagraphBasedConfigControlBase
    {
        /// <summary>
        /// Owned instance that is edited in place. The ViewState setter copies data into it, and
        /// the getter returns innerConfig.Clone() instead of this field.
        /// </summary>
        private TransitConverterConfig innerConfig;
        /// <summary>
        /// True only while update writes config values onto the controls. onChanged returns at once
        /// while it is set, so selection changes made by code are neither copied back into the
        /// config nor reported.
        /// </summary>
        private bool isUpdating;

        public TransitConfigControl(TransitConverterConfig configuration)
        {
			InitializeComponent();
			innerConfig = configuration;

			Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts( System.Reflection.Assembly.GetExecutingAssembly(), this );

			// The item order is the index mapping used by onChanged and update. Export lists hold
			// SpellChecked, Checked1 and Checked2 at 0, 1 and 2, and import lists hold
			// TranslatorConfirmed, Reviewer1Confirmed and Reviewer2Confirmed at 0, 1 and 2, so
			// reordering these Add calls changes which status is stored. Setting SelectedIndex on
			// ddTrDocExp_ExpProofreadAs here already fires onChanged. Lists still at index -1
			// match no branch, so their config values are left alone.
			ddTrDocExp_ExpProofreadAs.Items.Add(RentaZoResourceManager.Instance.GetString("Transit.PXFImport.SpellChecked"));
			ddTrDocExp_ExpProofreadAs.Items.Add(RentaZoResourceManager.Instance.GetString("Transit.PXFImport.Checked1"));
			ddTrDocExp_ExpProofreadAs.Items.Add(RentaZoResourceManager.Instance.GetString("Transit.PXFImport.Checked2"));
			ddTrDocExp_ExpProofreadAs.SelectedIndex = 1;
			ddTrDocExp_ExpR1ConfirmedAs.Items.Add(RentaZoResourceManager.Instance.GetString("Transit.PXFImport.SpellChecked"));
			ddTrDocExp_ExpR1ConfirmedAs.Items.Add(RentaZoResourceManager.Instance.GetString("Transit.PXFImport.Checked1"));
			ddTrDocExp_ExpR1ConfirmedAs.Items.Add(RentaZoResourceManager.Instance.GetString("Transit.PXFImport.Checked2"));
			ddTrDocExp_ExpR1ConfirmedAs.SelectedIndex = 0;
			ddTrDocImp_SpellCheckedAs.Items.Add(RentaZoResourceManager.Instance.GetString("Transit.PXFImport.RentaZoTranslatorConfirmed"));
			ddTrDocImp_SpellCheckedAs.Items.Add(RentaZoResourceManager.Instance.GetString("Transit.PXFImport.RentaZoReviewer1Confirmed"));
			ddTrDocImp_SpellCheckedAs.Items.Add(RentaZoResourceManager.Instance.GetString("Transit.PXFImport.RentaZoReviewer2Confirmed"));
			ddTrDocImp_SpellCheckedAs.SelectedIndex = 0;
			ddTrDocImp_Checked1As.Items.Add(RentaZoResourceManager.Instance.GetString("Transit.PXFImport.RentaZoTranslatorConfirmed"));
			ddTrDocImp_Checked1As.Items.Add(RentaZoResourceManager.Instance.GetString("Transit.PXFImport.RentaZoReviewer1Confirmed"));
			ddTrDocImp_Checked1As.Items.Add(RentaZoResourceManager.Instance.GetString("Transit.PXFImport.RentaZoReviewer2Confirmed"));
			ddTrDocImp_Checked1As.SelectedIndex = 1;
			ddTrDocImp_Checked2As.Items.Add(RentaZoResourceManager.Instance.GetString("Transit.PXFImport.RentaZoTranslatorConfirmed"));
			ddTrDocImp_Checked2As.Items.Add(RentaZoResourceManager.Instance.GetString("Transit.PXFImport.RentaZoReviewer1Confirmed"));
			ddTrDocImp_Checked2As.Items.Add(RentaZoResourceManager.Instance.GetString("Transit.PXFImport.RentaZoReviewer2Confirmed"));
			ddTrDocImp_Checked2As.SelectedIndex = 2;

            // Writes the default selections and checkbox states into innerConfig, replacing the
            // values the passed configuration held for these settings, and raises OnChanged.
            onChanged();

            // Clears the changed state so these defaults do not count as a user edit.
            ResetChanged();
        }

        /// <summary>
        /// Lays out the control after it has its final size. Each section header label is shrunk to
        /// its text, and its line starts 4 px to its right and reaches the right edge. Each of the
        /// two export lists is moved to its label's right edge and shrunk if it would overflow. For
        /// example, with Width 462 and a label ending at 300, a 172 px list would end at 472, so
        /// its width becomes 162.
        /// </summary>
        protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );

			label1.Width = label1.PreferredWidth;
			horizontalLine1.Left = label1.Right + 4;
			horizontalLine1.Width = this.Width - horizontalLine1.Left;
			// The anchor is reapplied after the manual sizing so the line keeps stretching when
			// the control is resized.
			horizontalLine1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

			label2.Width = label2.PreferredWidth;
			horizontalLine2.Left = label2.Right + 4;
			horizontalLine2.Width = this.Width - horizontalLine2.Left;
			horizontalLine2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

			label3.Width = label3.PreferredWidth;
			horizontalLine3.Left = label3.Right + 4;
			horizontalLine3.Width = this.Width - horizontalLine3.Left;
			horizontalLine3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

			ddTrDocExp_ExpProofreadAs.Left = label6.Right;
			if ( ddTrDocExp_ExpProofreadAs.Right > this.Width )
				ddTrDocExp_ExpProofreadAs.Width = this.Width - ddTrDocExp_ExpProofreadAs.Left;
			ddTrDocExp_ExpR1ConfirmedAs.Left = label4.Right;
			if ( ddTrDocExp_ExpR1ConfirmedAs.Right > this.Width )
				ddTrDocExp_ExpR1ConfirmedAs.Width = this.Width - ddTrDocExp_ExpR1ConfirmedAs.Left;
		}

        /// <summary>
        /// Exchanges a snapshot with the host. Reading yields a clone, while writing copies into
        /// the owned instance rather than replacing it and then refreshes the controls.
        /// </summary>
        public override ParagraphBasedConverterConfigBase ViewState
        {
            get
            {
                return innerConfig.Clone() as TransitConverterConfig;
            }
            set
            {
                // The as cast gives null when value is not a TransitConverterConfig, and that null
                // is what reaches CopyData.
                innerConfig.CopyData(value as TransitConverterConfig);

                // Setting the controls can raise onChanged through the wired events, which does
                // nothing while update runs; the following ResetChanged clears any changed state.
                update();

                ResetChanged();
            }
        }

        /// <summary>
        /// Copies the state of all eight input controls into innerConfig, then notifies listeners
        /// through OnChanged. The optional parameters let the constructor call it directly and let
        /// it also serve as the event handler. A SelectedIndex outside 0 to 2, such as -1 for no
        /// selection, matches no branch and keeps the previous config value.
        /// </summary>
        private void onChanged(object sender = null, EventArgs e = null)
        {
            if (isUpdating)
                return;
            // The checkboxes map directly to booleans. Each list maps its index to an enum in the
            // same order as the items added in the constructor.
            innerConfig.ExportContextAs100Match = cbTrDocExp_ExportContextAs100.Checked;
            if(ddTrDocExp_ExpProofreadAs.SelectedIndex == 0)
				innerConfig.ExportReviewer2ConfirmedTransitStatus = TransitConverterConfig.TransitSegmentStatus.SpellChecked;
			else if(ddTrDocExp_ExpProofreadAs.SelectedIndex == 1)
				innerConfig.ExportReviewer2ConfirmedTransitStatus = TransitConverterConfig.TransitSegmentStatus.Checked1;
			else if(ddTrDocExp_ExpProofreadAs.SelectedIndex == 2)
				innerConfig.ExportReviewer2ConfirmedTransitStatus = TransitConverterConfig.TransitSegmentStatus.Checked2;
			if(ddTrDocExp_ExpR1ConfirmedAs.SelectedIndex == 0)
				innerConfig.ExportReviewer1ConfirmedTransitStatus = TransitConverterConfig.TransitSegmentStatus.SpellChecked;
			else if(ddTrDocExp_ExpR1ConfirmedAs.SelectedIndex == 1)
				innerConfig.ExportReviewer1ConfirmedTransitStatus = TransitConverterConfig.TransitSegmentStatus.Checked1;
			else if(ddTrDocExp_ExpR1ConfirmedAs.SelectedIndex == 2)
				innerConfig.ExportReviewer1ConfirmedTransitStatus = TransitConverterConfig.TransitSegmentStatus.Checked2;
			if(ddTrDocImp_SpellCheckedAs.SelectedIndex == 0)
                innerConfig.ImportSpellCheckedRentaZoStatus = TransitConverterConfig.RentaZoSegmentStatus.TranslatorConfirmed;
            else if(ddTrDocImp_SpellCheckedAs.SelectedIndex == 1)
                innerConfig.ImportSpellCheckedRentaZoStatus = TransitConverterConfig.RentaZoSegmentStatus.Reviewer1Confirmed;
            else if(ddTrDocImp_SpellCheckedAs.SelectedIndex == 2)
                innerConfig.ImportSpellCheckedRentaZoStatus = TransitConverterConfig.RentaZoSegmentStatus.Reviewer2Confirmed;
            if(ddTrDocImp_Checked1As.SelectedIndex == 0)
                innerConfig.ImportChecked1RentaZoStatus = TransitConverterConfig.RentaZoSegmentStatus.TranslatorConfirmed;
            else if(ddTrDocImp_Checked1As.SelectedIndex == 1)
                innerConfig.ImportChecked1RentaZoStatus = TransitConverterConfig.RentaZoSegmentStatus.Reviewer1Confirmed;
            else if(ddTrDocImp_Checked1As.SelectedIndex == 2)
                innerConfig.ImportChecked1RentaZoStatus = TransitConverterConfig.RentaZoSegmentStatus.Reviewer2Confirmed;
			if(ddTrDocImp_Checked2As.SelectedIndex == 0)
                innerConfig.ImportChecked2RentaZoStatus = TransitConverterConfig.RentaZoSegmentStatus.TranslatorConfirmed;
            else if(ddTrDocImp_Checked2As.SelectedIndex == 1)
                innerConfig.ImportChecked2RentaZoStatus = TransitConverterConfig.RentaZoSegmentStatus.Reviewer1Confirmed;
            else if(ddTrDocImp_Checked2As.SelectedIndex == 2)
                innerConfig.ImportChecked2RentaZoStatus = TransitConverterConfig.RentaZoSegmentStatus.Reviewer2Confirmed;
            innerConfig.ImportCommentsFromSourceLangFiles = cbTrDocImp_ImportCommentFromSourceLangFiles.Checked;
            innerConfig.ImportTreatMarkupAsXML = cbTrDocImp_TreatMarkupAsXML.Checked;

            // Raised only after all fields are written, so a listener reading ViewState sees a
            // fully updated config.
            OnChanged(this, null);    // to the outer world
        }

        /// <summary>
        /// The reverse of onChanged: maps each config value to the list index that has the same
        /// order as the items. A status outside the three handled values leaves that list's
        /// selection as it was.
        /// </summary>
        private void update()
        {
            // Set before any control is touched, so events raised by the assignments below return
            // early in onChanged instead of overwriting config fields not yet read.
            isUpdating = true;
            cbTrDocExp_ExportContextAs100.Checked = innerConfig.ExportContextAs100Match;
            if(innerConfig.ExportReviewer2ConfirmedTransitStatus == TransitConverterConfig.TransitSegmentStatus.SpellChecked)
                ddTrDocExp_ExpProofreadAs.SelectedIndex = 0;
            else if(innerConfig.ExportReviewer2ConfirmedTransitStatus == TransitConverterConfig.TransitSegmentStatus.Checked1)
                ddTrDocExp_ExpProofreadAs.SelectedIndex = 1;
            else if(innerConfig.ExportReviewer2ConfirmedTransitStatus == TransitConverterConfig.TransitSegmentStatus.Checked2)
                ddTrDocExp_ExpProofreadAs.SelectedIndex = 2;
            if(innerConfig.ExportReviewer1ConfirmedTransitStatus == TransitConverterConfig.TransitSegmentStatus.SpellChecked)
				ddTrDocExp_ExpR1ConfirmedAs.SelectedIndex = 0;
            else if(innerConfig.ExportReviewer1ConfirmedTransitStatus == TransitConverterConfig.TransitSegmentStatus.Checked1)
				ddTrDocExp_ExpR1ConfirmedAs.SelectedIndex = 1;
            else if(innerConfig.ExportReviewer1ConfirmedTransitStatus == TransitConverterConfig.TransitSegmentStatus.Checked2)
				ddTrDocExp_ExpR1ConfirmedAs.SelectedIndex = 2;
			if(innerConfig.ImportSpellCheckedRentaZoStatus == TransitConverterConfig.RentaZoSegmentStatus.TranslatorConfirmed)
                ddTrDocImp_SpellCheckedAs.SelectedIndex = 0;
			else if(innerConfig.ImportSpellCheckedRentaZoStatus == TransitConverterConfig.RentaZoSegmentStatus.Reviewer1Confirmed)
                ddTrDocImp_SpellCheckedAs.SelectedIndex = 1;
            else if(innerConfig.ImportSpellCheckedRentaZoStatus == TransitConverterConfig.RentaZoSegmentStatus.Reviewer2Confirmed)
                ddTrDocImp_SpellCheckedAs.SelectedIndex = 2;
            if(innerConfig.ImportChecked1RentaZoStatus == TransitConverterConfig.RentaZoSegmentStatus.TranslatorConfirmed)
                ddTrDocImp_Checked1As.SelectedIndex = 0;
			else if(innerConfig.ImportChecked1RentaZoStatus == TransitConverterConfig.RentaZoSegmentStatus.Reviewer1Confirmed)
                ddTrDocImp_Checked1As.SelectedIndex = 1;
            else if(innerConfig.ImportChecked1RentaZoStatus == TransitConverterConfig.RentaZoSegmentStatus.Reviewer2Confirmed)
                ddTrDocImp_Checked1As.SelectedIndex = 2;
            if(innerConfig.ImportChecked2RentaZoStatus == TransitConverterConfig.RentaZoSegmentStatus.TranslatorConfirmed)
                ddTrDocImp_Checked2As.SelectedIndex = 0;
            else if(innerConfig.ImportChecked2RentaZoStatus == TransitConverterConfig.RentaZoSegmentStatus.Reviewer1Confirmed)
                ddTrDocImp_Checked2As.SelectedIndex = 1;
            else if(innerConfig.ImportChecked2RentaZoStatus == TransitConverterConfig.RentaZoSegmentStatus.Reviewer2Confirmed)
                ddTrDocImp_Checked2As.SelectedIndex = 2;
            cbTrDocImp_ImportCommentFromSourceLangFiles.Checked = innerConfig.ImportCommentsFromSourceLangFiles;
            cbTrDocImp_TreatMarkupAsXML.Checked = innerConfig.ImportTreatMarkupAsXML;
            // Cleared before ResetChanged so that later user edits are copied and reported again.
            isUpdating = false;

            // Loading values is not a user edit, so any changed state is cleared.
            ResetChanged();
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components is disposed only on an explicit Dispose call, not from a finalizer, and
			// only when it has been assigned; the base class then releases the child controls.
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
    }
}
