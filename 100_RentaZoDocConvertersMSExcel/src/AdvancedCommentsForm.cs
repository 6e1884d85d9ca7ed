using System;
using System.Windows.Forms;

using Ex = Excel9.Interop;

namespace RentaZo.DocConverters.MSExcel
{
	/// <summary>
	/// The advanced comment (or, after TransformToContextSelectorForm, context) settings dialog of
	/// MSExcelConfiguratorControl: the ranges whose cells get no comment/context and the rule ranges
	/// the comments/contexts are taken from, each picked in the open workbook by a RangeSelector.
	/// </summary>
	public class AdvancedCommentsForm : Form
	{
		public RangeSelector excludeRangeSelector;
		public RangeSelector ruleRangeSelector;
		public event EventHandler Changed;

		private Label lblExclude;
		private Label lblRules;
		private Button btnClose;

		public AdvancedCommentsForm()
		{
			InitializeComponent();
			Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts(
				System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		public void Init(Ex.Workbook actWB)
		{
			excludeRangeSelector.Init(actWB);
			ruleRangeSelector.Init(actWB);
		}

		public void TransformToContextSelectorForm()
		{
			Text = "Context ID options";
			lblExclude.Text = "Cells without context ID:";
			lblRules.Text = "Context ID rules:";
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			// the ranges are edited in place; the control reads them back on its next save
			Changed?.Invoke(this, EventArgs.Empty);
		}

		private void InitializeComponent()
		{
			lblExclude = new Label();
			excludeRangeSelector = new RangeSelector();
			lblRules = new Label();
			ruleRangeSelector = new RangeSelector();
			btnClose = new Button();
			SuspendLayout();
			lblExclude.Name = "lblExclude";
			lblExclude.Location = new System.Drawing.Point(8, 8);
			lblExclude.Size = new System.Drawing.Size(400, 16);
			lblExclude.Text = "Cells without comment:";
			excludeRangeSelector.Name = "excludeRangeSelector";
			excludeRangeSelector.Location = new System.Drawing.Point(8, 28);
			excludeRangeSelector.Size = new System.Drawing.Size(400, 120);
			lblRules.Name = "lblRules";
			lblRules.Location = new System.Drawing.Point(8, 156);
			lblRules.Size = new System.Drawing.Size(400, 16);
			lblRules.Text = "Comment rules:";
			ruleRangeSelector.Name = "ruleRangeSelector";
			ruleRangeSelector.Location = new System.Drawing.Point(8, 176);
			ruleRangeSelector.Size = new System.Drawing.Size(400, 120);
			btnClose.DialogResult = DialogResult.OK;
			btnClose.Name = "btnClose";
			btnClose.Location = new System.Drawing.Point(333, 306);
			btnClose.Size = new System.Drawing.Size(75, 23);
			btnClose.Text = "OK";
			AcceptButton = btnClose;
			Name = "AdvancedCommentsForm";
			ClientSize = new System.Drawing.Size(416, 338);
			Controls.AddRange(new Control[] { lblExclude, excludeRangeSelector, lblRules, ruleRangeSelector, btnClose });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Comment options";
			ResumeLayout(false);
		}
	}
}
