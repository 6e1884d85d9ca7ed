using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms.Integration;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Project.ProjectList;
using RentaZo.Utils.Gui;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Project.ManageProjects.Details
{
	/// <summary>
	/// A simple form to test overall look of the control.
	/// </summary>
	[NonLocalized]
	public class TestForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The projects are enumerated twice, once by Any() in setUpView and once by Apply.
		/// </summary>
		private readonly IEnumerable<ProjectItemViewModel> projects;
		private IProjectDetailsViewModel viewModel;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public TestForm(string serverUrl, IEnumerable<ProjectItemViewModel> projects)
		{
			this.projects = projects;
			InitializeComponent();
			setUpView(serverUrl);
		}

		/// <summary>
		/// Cleans up the view model.
		/// </summary>
		public void Cleanup()
		{
			// viewModel stays null when there were no projects, so the null check is needed.
			viewModel?.Cleanup();
		}

		private void setUpView(string serverUrl)
		{
			// With no projects, the element host is left empty and no view model is resolved.
			bool hasProjects = projects.Any();

			if (!hasProjects)
				return;

			var view = new ProjectDetailsView();
			elementHost.Child = view;

			// The view model comes from the shared dependency container, so that container must be
			// set up before this form is created.
			viewModel = MSDependencyContainer.Instance.ServiceProvider.GetRequiredService<IProjectDetailsViewModel>();
			view.DataContext = viewModel;
			viewModel.Apply(projects);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Cleanup runs only on explicit disposal, before the designer
			// components are disposed.
			if (disposing)
				Cleanup();
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private ElementHost elementHost;

		/// <summary>
		/// Windows Forms Designer support method.
		/// </summary>
		private void InitializeComponent()
		{
			this.elementHost = new System.Windows.Forms.Integration.ElementHost();
			this.SuspendLayout();
			this.elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
			this.elementHost.Location = new System.Drawing.Point(0, 0);
			this.elementHost.Name = "elementHost";
			this.elementHost.Size = new System.Drawing.Size(328, 261);
			this.elementHost.TabIndex = 0;
			this.elementHost.Text = "elementHost";
			this.elementHost.Child = null;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(328, 261);
			this.Controls.Add(this.elementHost);
			this.Name = "TestForm";
			this.Text = "TestForm";
			this.ResumeLayout(false);

		}

		#endregion
	}
}
