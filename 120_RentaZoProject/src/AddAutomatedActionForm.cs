using System.Linq;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
	/// <summary>
	/// Lets the user pick the type of a new automated action for a trigger (written from its caller,
	/// ProjectTemplateAutomatedActionEditorControl's Add button; no part holds it). The types offered are those
	/// AutomatedActionConfigurationFactory allows for the trigger, view mode and server.
	/// </summary>
	public class AddAutomatedActionForm : Form
	{
		private readonly ListBox lbActionTypes;

		private readonly Button btnOK;

		public AddAutomatedActionForm(AutomatedActionTriggers trigger, ProjectTemplateViewModes viewMode, string serverUrl)
		{
			this.Text = "Add automated action";
			this.Name = "AddAutomatedActionForm";
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterParent;
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.ShowInTaskbar = false;
			this.ClientSize = new System.Drawing.Size(360, 320);

			Label lblTrigger = new Label { Name = "lblTrigger", Dock = DockStyle.Top, Height = 20, Text = trigger.LocalizedName() };
			this.lbActionTypes = new ListBox { Name = "lbActionTypes", Dock = DockStyle.Fill, IntegralHeight = false };
			this.lbActionTypes.Items.AddRange(AutomatedActionConfigurationFactory.GetActionTypesOfTrigger(trigger, viewMode, serverUrl)
				.Select(t => (object)new AutomatedActionTypeGui(t)).ToArray());
			Panel content = new Panel { Padding = new Padding(8) };
			content.Controls.Add(this.lbActionTypes);
			content.Controls.Add(lblTrigger);
			this.btnOK = DialogButtons.Add(this, content);

			// OK needs a chosen type; a double click on a type chooses it and closes the dialog.
			this.lbActionTypes.SelectedIndexChanged += (s, e) => this.btnOK.Enabled = this.lbActionTypes.SelectedIndex != -1;
			this.lbActionTypes.DoubleClick += (s, e) =>
			{
				if (this.lbActionTypes.SelectedIndex != -1)
				{
					this.DialogResult = DialogResult.OK;
				}
			};
			if (this.lbActionTypes.Items.Count > 0)
			{
				this.lbActionTypes.SelectedIndex = 0;
			}
			this.btnOK.Enabled = this.lbActionTypes.SelectedIndex != -1;
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// The type chosen in the list (read after the dialog closed with OK).
		/// </summary>
		public AutomatedActionTypes SelectedActionType
		{
			get { return ((AutomatedActionTypeGui)this.lbActionTypes.SelectedItem).Type; }
		}
	}
}
