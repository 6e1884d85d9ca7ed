using System;
using System.Windows.Forms;
using RentaZo.Networking.Common.LanguageTerminal;

namespace RentaZo.Networking.Client.Archiving
{
	/// <summary>
	/// Asks what becomes of the Language Terminal counterpart of a project that is archived: one choice per
	/// removal policy (held by no part; written from its caller, LTArchiveSettingsTabControl).
	/// </summary>
	public class LTArchiveSettingsControl : UserControl
	{
		private readonly Label lblQuestion = new Label();
		private readonly RadioButton rbDisconnect = new RadioButton();
		private readonly RadioButton rbClosed = new RadioButton();
		private readonly RadioButton rbCancelled = new RadioButton();
		private readonly RadioButton rbDelete = new RadioButton();
		private bool settingStrategy;

		/// <summary>Raised when the user picks another policy.</summary>
		public event EventHandler SettingsChanged;

		public LTArchiveSettingsControl()
		{
			var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false };
			lblQuestion.AutoSize = true;
			lblQuestion.Name = "lblQuestion";
			init(rbDisconnect, "rbDisconnect", "Only disconnect them", LTProjectConnectionRemovalPolicy.Generation0Disconnect);
			init(rbClosed, "rbClosed", "Keep them as closed", LTProjectConnectionRemovalPolicy.KeepLTProjectAsClosed);
			init(rbCancelled, "rbCancelled", "Keep them as cancelled", LTProjectConnectionRemovalPolicy.KeepLTProjectAsCancelled);
			init(rbDelete, "rbDelete", "Delete them", LTProjectConnectionRemovalPolicy.DeleteLTProject);
			panel.Controls.AddRange(new Control[] { lblQuestion, rbDisconnect, rbClosed, rbCancelled, rbDelete });
			Controls.Add(panel);
			rbDisconnect.Checked = true;
		}

		private void init(RadioButton rb, string name, string text, LTProjectConnectionRemovalPolicy policy)
		{
			rb.Name = name;
			rb.Text = text;
			rb.AutoSize = true;
			rb.Tag = policy;
			rb.CheckedChanged += (s, e) =>
			{
				if (rb.Checked && !settingStrategy)
					SettingsChanged?.Invoke(this, EventArgs.Empty);
			};
		}

		public string QuestionText
		{
			get { return lblQuestion.Text; }
			set { lblQuestion.Text = value; }
		}

		public LTProjectConnectionRemovalPolicy Strategy
		{
			get
			{
				foreach (RadioButton rb in new[] { rbDisconnect, rbClosed, rbCancelled, rbDelete })
					if (rb.Checked)
						return (LTProjectConnectionRemovalPolicy)rb.Tag;
				return LTProjectConnectionRemovalPolicy.Generation0Disconnect;
			}
			set
			{
				settingStrategy = true;
				try
				{
					foreach (RadioButton rb in new[] { rbDisconnect, rbClosed, rbCancelled, rbDelete })
						rb.Checked = (LTProjectConnectionRemovalPolicy)rb.Tag == value;
				}
				finally
				{
					settingStrategy = false;
				}
			}
		}
	}
}
