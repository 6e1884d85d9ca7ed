using System;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Common;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;

namespace RentaZo.Project.Dialogs.ProjectCreateForms
{
	/// <summary>
	/// NewProjectForm's members that no file holds (written from NewProjectForm.cs and its callers).
	/// </summary>
	partial class NewProjectForm
	{
		public NewProjectForm()
		{
			InitializeComponent();
			// The converter control factory is a registered service (013's AddDocumentConverterControl).
			controlFactory = new Lazy<IDocumentConverterControlFactory>(() => MSDependencyContainer.Instance.ServiceProvider.GetService<IDocumentConverterControlFactory>());
		}

		/// <summary>
		/// Runs the step that leaving the current page takes (closing: the dialog closes with Finish). False keeps the
		/// wizard on the page. The general info page checks its data; a Transit package's documents are imported with
		/// the filter settings of its second page, and its reference material on Finish.
		/// </summary>
		private bool onBeforeNextTab(bool closing)
		{
			if (pageNum == 0)
			{
				pGeneralInfo.TrimProjectName();
				return isGeneralInfoConfigOK();
			}
			if (npType != NewProjectType.TransitProject)
				return true;
			if (pageNum == 1 && !closing)
				return transitCtrlr.ImportFiles(this, transitDocConverter.Configuration, new ImportMetaData(MetaDataType.Default, null));
			if (pageNum == 3 && closing)
				return pTransitResourcesControl.CheckInfoBeforeDone(transitCtrlr);
			return true;
		}
	}
}
