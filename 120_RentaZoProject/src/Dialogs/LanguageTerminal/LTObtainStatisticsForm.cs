/*
 * Asks whether to run a full analysis of the selected documents or use raw word counts, and
 * collects the analysis options. The constructor builds the controls, localizes their texts and
 * sets the initial enabled state. Both radio handlers keep the analysis, word-count and tag-weight
 * groups enabled only while full analysis is selected. Callers read CreateFullAnalysis,
 * ProjectTmsAndCorpora and StatisticsOptions after the dialog closes. Tag-weight text is clamped
 * to 0–9.99 both when a box loses focus and when the options are read.
 */
using System;
using System.Windows.Forms;

using RentaZo.Controls;
using System.Reflection;


namespace RentaZo.Project.Dialogs.LanguageTerminal
{
	public partial class LTObtainStatisticsForm : Form
	{
		#region Public properties

		/// <summary>
		/// True if the user wants an analysis of the documents
		/// </summary>
		public bool CreateFullAnalysis
		{
			get { return this.rbCreateFullAnalysis.Checked; }
		}

		/// <summary>
		/// True if the user wants project TMs and corpora to match analyzed documents
		/// </summary>
		public bool ProjectTmsAndCorpora
		{
			get { return this.cbProjectTMsAndCorpora.Checked; }
		}


		public StatisticsOptions StatisticsOptions
		{
			get
			{
				// Builds a new options object on every read from the controls' current state, so
				// it reflects whatever the user left in the dialog.
				StatisticsOptions options = new StatisticsOptions();
				options.Homogeneity = this.cbHomogenity.Checked;
				options.IncludeLockedRows = this.cbIncludeLockedRows.Checked;
				options.IncludeWhitespaceCharCounts = this.cbIncludeSpaces.Checked;
				options.TagCharWeight = convertStringToWeight(txtTagCharWeight.Text);
				options.TagWordWeight = convertStringToWeight(txtTagWordWeight.Text);
				// 1 when rbRentaZo is checked, otherwise 2.
				options.WordCountMode = ( rbRentaZo.Checked ? (short)1 : (short)2 );
				return options;
			}
		}
		#endregion

		#region Constructors
		public LTObtainStatisticsForm()
		{
			InitializeComponent();
			Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts( Assembly.GetExecutingAssembly(), this );
			// Neither radio button starts checked, so all three groups begin disabled until the
			// user picks one.
			setFullAnalysisControlsEnabledState();
		}
		#endregion

		#region GUI events
		private void btnOk_Click( object sender, EventArgs e )
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void btnCancel_Click( object sender, EventArgs e )
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void btnHelp_Click( object sender, EventArgs e )
		{
			HelpHelper.ShowHelp( "lt_obtain_statistics.html" );
		}

		private void rbCreateFullAnalysis_CheckedChanged( object sender, EventArgs e )
		{
			setFullAnalysisControlsEnabledState();
		}

		private void rbUseRawWordCounts_CheckedChanged( object sender, EventArgs e )
		{
			setFullAnalysisControlsEnabledState();
		}

		private void txtTagWeight_Leave( object sender, EventArgs e )
		{
			TextBox textBox = sender as TextBox;
			if ( sender == null ) { return; }
			double weight = convertStringToWeight( textBox.Text );
			// Rewrites the box in normalized form, e.g. "1.5" becomes "1.50" and "abc" becomes
			// "0.00".
			textBox.Text = weight.ToString( "F2" );
		}
		#endregion

		#region Private members

		private double convertStringToWeight( string text )
		{
			// TryParse uses the current culture and leaves weight at 0 on failure, so unparsable
			// text yields 0. Parsed values are clamped, e.g. "12" gives 9.99 and "-3" gives 0.
			double weight = 0;
			if ( double.TryParse( text, out weight ) )
			{
				if ( weight < 0 )
				{
					weight = 0;
				}
				else if ( weight > 9.99 )
				{
					weight = 9.99;
				}
			}
			return weight;
		}

		private void setFullAnalysisControlsEnabledState()
		{
			// The chained assignment gives all three group boxes the full-analysis radio's checked
			// state.
			gbAnalysis.Enabled = gbTagMashup.Enabled = gbWordCounts.Enabled = rbCreateFullAnalysis.Checked;
		}

		#endregion

		#region Disposing
		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

	}
}
