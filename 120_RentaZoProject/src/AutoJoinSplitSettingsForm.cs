using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;

namespace RentaZo.Project
{
	/// <summary>
	/// The options of automatic segment joining and splitting during pre-translation: the shortest
	/// segment considered, how many segments may be joined and the least match-rate gain that makes
	/// a join or split worth it. The callers pass the values in a SplitJoinSettings object (read back
	/// on OK) or, in the older form, in pre-translation options. Written from its callers (in no part
	/// of the first commit).
	/// </summary>
	internal class AutoJoinSplitSettingsForm : Form
	{
		public class SplitJoinSettings
		{
			public int MinSegmentLength { get; set; }
			public int MaxNumberOfSegmentsToJoin { get; set; }
			public int MinMatchImprovement { get; set; }
		}

		private readonly NumericUpDown nudMinSegmentLength = new NumericUpDown { Maximum = 10000 };
		private readonly NumericUpDown nudMaxSegmentsToJoin = new NumericUpDown { Maximum = 100 };
		private readonly NumericUpDown nudMinMatchImprovement = new NumericUpDown { Maximum = 100 };
		private readonly SplitJoinSettings settings;
		private PreTranslateOptions options;

		public AutoJoinSplitSettingsForm() : this(new SplitJoinSettings())
		{
		}

		public AutoJoinSplitSettingsForm(SplitJoinSettings settings)
		{
			this.settings = settings;
			Text = RentaZoResourceManager.Instance.GetString("AutoJoinSplitSettingsForm.Title");
			TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true };
			addRow(table, "AutoJoinSplitSettingsForm.MinSegmentLength", nudMinSegmentLength);
			addRow(table, "AutoJoinSplitSettingsForm.MaxNumberOfSegmentsToJoin", nudMaxSegmentsToJoin);
			addRow(table, "AutoJoinSplitSettingsForm.MinMatchImprovement", nudMinMatchImprovement);
			DialogButtons.Add(this, table).Click += (s, e) => store();
			Width = 420;
			Height = 180;
			StartPosition = FormStartPosition.CenterParent;
			show();
		}

		/// <summary>The older form: the values are read from and written back to the pre-translation options.</summary>
		public PreTranslateOptions Options
		{
			get { return options; }
			set
			{
				options = value;
				settings.MinSegmentLength = value.MinSegmentLength;
				settings.MaxNumberOfSegmentsToJoin = value.MaxNumberOfSegmentsToJoin;
				settings.MinMatchImprovement = value.MinMatchImprovement;
				show();
			}
		}

		private static void addRow(TableLayoutPanel table, string textKey, NumericUpDown box)
		{
			table.Controls.Add(new Label { AutoSize = true, Text = RentaZoResourceManager.Instance.GetString(textKey) });
			table.Controls.Add(box);
		}

		private void show()
		{
			nudMinSegmentLength.Value = settings.MinSegmentLength;
			nudMaxSegmentsToJoin.Value = settings.MaxNumberOfSegmentsToJoin;
			nudMinMatchImprovement.Value = settings.MinMatchImprovement;
		}

		/// <summary>OK: the values go to the settings object and, in the older form, to the options.</summary>
		private void store()
		{
			settings.MinSegmentLength = (int)nudMinSegmentLength.Value;
			settings.MaxNumberOfSegmentsToJoin = (int)nudMaxSegmentsToJoin.Value;
			settings.MinMatchImprovement = (int)nudMinMatchImprovement.Value;
			if (options == null)
				return;
			options.MinSegmentLength = settings.MinSegmentLength;
			options.MaxNumberOfSegmentsToJoin = settings.MaxNumberOfSegmentsToJoin;
			options.MinMatchImprovement = settings.MinMatchImprovement;
		}
	}
}
