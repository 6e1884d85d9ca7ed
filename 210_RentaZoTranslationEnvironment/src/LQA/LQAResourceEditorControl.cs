using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.LQA
{
	/// <summary>
	/// The editing area of LQASettingsForm (in no part of the first commit; written from its
	/// callers): it holds the LQA model being edited as BackgroundModel and shows it in an
	/// LQAModelEditorControl, which reads and rebuilds BackgroundModel while the user edits.
	/// The editor's consistency reports are passed on, so the form can keep OK disabled while the
	/// model is inconsistent.
	/// </summary>
	[DesignerCategory("UserControl")]
	public class LQAResourceEditorControl : UserControl
	{
		public delegate void ConsistencyProblemDelegate(bool consistent);

		/// <summary>
		/// Raised with false while the edited model is inconsistent, and with true once it is
		/// consistent again.
		/// </summary>
		public event ConsistencyProblemDelegate ConsistencyProblem;

		private LQAModelEditorControl lqaModelEditorControl;

		private IContainer components = null;

		public LQAResourceEditorControl()
		{
			InitializeComponent();
			lqaModelEditorControl.ConsistencyProblem += lqaModelEditorControl_ConsistencyProblem;
		}

		/// <summary>
		/// The model being edited. LQAModelEditorControl reads it and replaces it as the user
		/// changes the model's settings.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public LQAModel BackgroundModel { get; set; }

		/// <summary>
		/// The model as edited so far (under a new revision id), with the QA mappings and the
		/// pass/fail criterion of BackgroundModel. Valid after SetLQAModel.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public LQAModel FinalLqaModel
		{
			get { return lqaModelEditorControl.ModifiedModel; }
		}

		/// <summary>
		/// Loads a model for editing. The model itself is edited, so callers pass a clone when
		/// they need the original kept.
		/// </summary>
		public void SetLQAModel(LQAModel model)
		{
			BackgroundModel = model;
			lqaModelEditorControl.SetModel(this);
		}

		private void lqaModelEditorControl_ConsistencyProblem(bool consistent)
		{
			if (ConsistencyProblem != null)
				ConsistencyProblem(consistent);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lqaModelEditorControl = new RentaZo.TranslationEnvironment.LQA.LQAModelEditorControl();
			this.SuspendLayout();
			// 
			// lqaModelEditorControl
			// 
			this.lqaModelEditorControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lqaModelEditorControl.Location = new System.Drawing.Point(0, 0);
			this.lqaModelEditorControl.Margin = new System.Windows.Forms.Padding(0);
			this.lqaModelEditorControl.Name = "lqaModelEditorControl";
			this.lqaModelEditorControl.TabIndex = 0;
			// 
			// LQAResourceEditorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lqaModelEditorControl);
			this.Name = "LQAResourceEditorControl";
			this.Size = new System.Drawing.Size(704, 509);
			this.ResumeLayout(false);
		}
	}
}
