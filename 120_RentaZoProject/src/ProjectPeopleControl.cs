/*
 * Shows a WPF people view inside a WinForms tab page, built once when a project document is
 * assigned. Setting Document creates the user provider whose project users and languages-and-roles
 * feed the view model. RefreshData forwards to that provider, and UnInit disposes the element
 * host.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using RentaZo.Common;
using RentaZo.Controls.WPF;
using RentaZo.Utils.Gui;

namespace RentaZo.Project;

[NonLocalized]
public class ProjectPeopleControl : UserControl, ISelectableCategoryTabPage {
	private ProjectDocument document;
	private ProjectUserProvider model;
	private IContainer components;
	private ElementHost ehPeople;

	public void BeforeSelected() {
	}

	public void AfterSelected() {
	}

	public void OnUnselected() {
	}

	public ProjectPeopleControl() {
		InitializeComponent();
	}

	public ProjectDocument Document {
		set {
			// Once a document is set, later assignments are ignored.
			if (document != null) return;

			document = value;
			model = new ProjectUserProvider(document);

			ehPeople.Child =
				new PeopleView(new PeopleViewModel(model.ProjectUsers, model.LanguagesAndRoles));
		}
	}

	public void RefreshData() {
		// Document must be set first, because model is only created there.
		model.RefreshData();
	}

	public void UnInit() {
		ElementHostHelper.DisposeElementHost(ehPeople);
		ehPeople = null;
	}

	protected override void Dispose(bool disposing) {
		if (disposing && components != null) {
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent() {
		ehPeople = new ElementHost();
		SuspendLayout();
		ehPeople.Dock = DockStyle.Fill;
		ehPeople.Location = new Point(0, 0);
		ehPeople.Name = "ehPeople";
		ehPeople.Size = new Size(622, 449);
		ehPeople.TabIndex = 0;
		ehPeople.Text = "ehPeople";
		ehPeople.Child = null;
		AutoScaleDimensions = new SizeF(6f, 13f);
		AutoScaleMode = AutoScaleMode.Font;
		Controls.Add(ehPeople);
		Name = "ProjectPeopleControl";
		Size = new Size(622, 449);
		ResumeLayout(false);
	}
}
