using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;

namespace RentaZo.Project.Dialogs.Reports
{
	/// <summary>
	/// The options of a post-translation analysis: tag weights, spaces in character counts, word count mode,
	/// repetitions over 100% matches and a note (written from its caller, ServerPostTransAnalysisReportSettingsForm;
	/// no part holds it). Tag weights typed out of range fall back to the last valid value, as in
	/// AnalysisReportSettingsControl.
	/// </summary>
	public class PostTransAnalysisReportSettingsControl : UserControl
	{
		private double lastValidTagCharWeight;

		private double lastValidTagWordWeight;

		private readonly TextBox txtTagWordWeight;

		private readonly TextBox txtTagCharWeight;

		private readonly CheckBox cbIncludeSpacesInCharCounts;

		private readonly RadioButton rbRentaZo;

		private readonly RadioButton rbTrados;

		private readonly CheckBox cbRepetitionPreferenceOver100;

		private readonly TextBox txtNote;

		public PostTransAnalysisReportSettingsControl()
		{
			this.txtTagWordWeight = new TextBox { Name = "txtTagWordWeight", Width = 50 };
			this.txtTagCharWeight = new TextBox { Name = "txtTagCharWeight", Width = 50 };
			this.cbIncludeSpacesInCharCounts = new CheckBox { Name = "cbIncludeSpacesInCharCounts", Text = "Include spaces in character counts", AutoSize = true };
			this.rbRentaZo = new RadioButton { Name = "rbRentaZo", Text = "Word count as in this program", AutoSize = true, Checked = true };
			this.rbTrados = new RadioButton { Name = "rbTrados", Text = "Trados-like word count", AutoSize = true };
			this.cbRepetitionPreferenceOver100 = new CheckBox { Name = "cbRepetitionPreferenceOver100", Text = "Prefer repetitions over 100% matches", AutoSize = true };
			this.txtNote = new TextBox { Name = "txtNote", Multiline = true, Width = 400, Height = 60 };

			TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
			layout.Controls.Add(new Label { Name = "lblTagWordWeight", Text = "Word weight of a tag:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
			layout.Controls.Add(this.txtTagWordWeight, 1, 0);
			layout.Controls.Add(new Label { Name = "lblTagCharWeight", Text = "Character weight of a tag:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
			layout.Controls.Add(this.txtTagCharWeight, 1, 1);
			layout.Controls.Add(this.cbIncludeSpacesInCharCounts, 0, 2);
			layout.SetColumnSpan(this.cbIncludeSpacesInCharCounts, 2);
			layout.Controls.Add(this.rbRentaZo, 0, 3);
			layout.Controls.Add(this.rbTrados, 1, 3);
			layout.Controls.Add(this.cbRepetitionPreferenceOver100, 0, 4);
			layout.SetColumnSpan(this.cbRepetitionPreferenceOver100, 2);
			layout.Controls.Add(new Label { Name = "lblNote", Text = "Note:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 5);
			layout.Controls.Add(this.txtNote, 0, 6);
			layout.SetColumnSpan(this.txtNote, 2);
			this.Controls.Add(layout);

			this.txtTagWordWeight.Leave += this.txtTagWeight_Leave;
			this.txtTagCharWeight.Leave += this.txtTagWeight_Leave;
			if (!DesignHelper.IsDesigning())
			{
				ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			}
		}

		/// <summary>
		/// The options as the controls show them (the tag weights as last accepted).
		/// </summary>
		public PostTransAnalysisReportSettingsControlData Data
		{
			get
			{
				return new PostTransAnalysisReportSettingsControlData
				{
					TagCharWeight = this.lastValidTagCharWeight,
					TagWordWeight = this.lastValidTagWordWeight,
					IncludeSpacesInCharCounts = this.cbIncludeSpacesInCharCounts.Checked,
					// The same numbers AnalysisReportSettingsControl uses: 1 for this program's count, 2 for Trados-like.
					WordCountMode = this.rbRentaZo.Checked ? (short)1 : (short)2,
					RepetitionPreferenceOver100 = this.cbRepetitionPreferenceOver100.Checked,
					Comment = this.txtNote.Text
				};
			}
		}

		public void UpdateControls(PostTransAnalysisReportSettingsControlData data)
		{
			this.txtTagCharWeight.Text = data.TagCharWeight.ToString("F2");
			this.txtTagWordWeight.Text = data.TagWordWeight.ToString("F2");
			this.lastValidTagCharWeight = data.TagCharWeight;
			this.lastValidTagWordWeight = data.TagWordWeight;
			this.cbIncludeSpacesInCharCounts.Checked = data.IncludeSpacesInCharCounts;
			if (data.WordCountMode == 1)
				this.rbRentaZo.Checked = true;
			else
				this.rbTrados.Checked = true;
			this.cbRepetitionPreferenceOver100.Checked = data.RepetitionPreferenceOver100;
			this.txtNote.Text = data.Comment;
		}

		private void txtTagWeight_Leave(object sender, System.EventArgs e)
		{
			TextBox box = (TextBox)sender;
			float weight;
			if (ReportControlsHelper.IsValidWeightValue(box.Text, out weight))
			{
				if (box == this.txtTagCharWeight)
					this.lastValidTagCharWeight = weight;
				else
					this.lastValidTagWordWeight = weight;
			}
			box.Text = (box == this.txtTagCharWeight ? this.lastValidTagCharWeight : this.lastValidTagWordWeight).ToString("F2");
		}
	}
}
