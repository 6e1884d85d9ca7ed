using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.Project.ServerProject.PackageHub;
using RentaZo.Project.ServerProject.SDLPackage;
using RentaZo.Project.ServerProject.Transit;
using RentaZo.Project.ServerProject.WorldserverPackage;
using RentaZo.Security;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;

namespace RentaZo.Project.ServerProject.PublishProject
{
	/// <summary>The package side of PublishProjectForm (SDL, Transit and WorldServer server import controllers): compiles with them.</summary>
	public partial class PublishProjectForm
	{
		private readonly ServerSDLPackageImportController sdlController;
		private readonly ServerTransitPackageImportController transitController;
		private readonly WorldserverPackageServerImportController worldserverController;

		public PublishProjectForm(ServerSDLPackageImportController controller)
		{
			sdlController = controller;
			SDLPackageImportControl sdlPage = new SDLPackageImportControl();
			sdlPage.Initialize(controller);
			initializeLayout(controller.ProjectName, false, sdlPage);
		}

		public PublishProjectForm(ServerTransitPackageImportController controller)
		{
			transitController = controller;
			IDocumentConverter converter = DocumentConverterFactory.GetConverterByFilterName("RentaZo.DocConverters.StarTransit.TransitConverter", null);
			if (converter == null)
				throw new ApplicationException("Cannot find Star Transit filter.");
			controller.SetConfigAndImportMetaData(converter.GetDefaultConfiguration(), new ImportMetaData(MetaDataType.Default, null));
			initializeLayout(controller.ProjectName, false, null);
			cbImportTM.Checked = cbImportTB.Checked = true;
		}

		public PublishProjectForm(WorldserverPackageServerImportController controller)
		{
			worldserverController = controller;
			IDocumentConverter converter = DocumentConverterFactory.GetConverterByFilterName("RentaZo.DocConverters.WorldServer.WorldServerConverter", null);
			if (converter == null)
				throw new ApplicationException("Cannot find the WorldServer filter.");
			controller.SetConfigAndImportMetaData(converter.GetDefaultConfiguration(controller.PackagePath, null), new ImportMetaData(MetaDataType.Default, null));
			initializeLayout(System.IO.Path.GetFileNameWithoutExtension(controller.PackagePath), false, null);
			cbImportTM.Checked = cbImportTB.Checked = true;
		}

		partial void publishPackage(string name, PackageResourceIncludeTypes includeTypes, ChangeTrackingDocumentSettings changeTracking, ref bool? done)
		{
			if (sdlController != null)
			{
				sdlController.Initialize(name, option(0), option(1), option(2), option(3), option(4), option(5), option(6), option(7), option(8),
					option(9), option(10), option(11), option(12), option(13), option(14), includeTypes, changeTracking);
				done = ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(sdlController, this) && sdlController.JobInfo.IsFinishedsuccessfully;
			}
			else if (transitController != null)
			{
				transitController.ImportTMs = cbImportTM.Checked;
				transitController.ImportTBs = cbImportTB.Checked;
				transitController.Initialize(name, option(0), option(1), option(2), option(3), option(4), option(5), option(6), option(7), option(8),
					option(9), option(10), option(11), option(12), option(13), option(14), includeTypes, changeTracking);
				done = transitController.ImportContets(this, transitController.Config, transitController.ImportMetaData);
			}
			else if (worldserverController != null)
			{
				worldserverController.ImportTM = cbImportTM.Checked;
				worldserverController.ImportTB = cbImportTB.Checked;
				worldserverController.Initialize(name, option(0), option(1), option(2), option(3), option(4), option(5), option(6), option(7), option(8),
					option(9), option(10), option(11), option(12), option(13), option(14), includeTypes, changeTracking);
				worldserverController.ImportContents(this);
				done = worldserverController.JobInfo.IsFinishedsuccessfully;
			}
		}
	}
}
