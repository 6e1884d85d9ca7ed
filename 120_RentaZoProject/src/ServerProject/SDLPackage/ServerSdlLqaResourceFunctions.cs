/*
 * Creates and fills an LQA resource on a project server for the base class's LQA import steps,
 * going through ClientResourceManager with the stored server address. CreateSerializedLQAResource
 * writes the model into that resource and records it in the shared modification request, so the
 * request carries the LQA change. The project name comes from the server project info.
 */
using RentaZo.CoreStructures;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Controls.ResFx;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.TranslationEnvironment.LQA;
using RentaZo.Project.ImportExport.SDLPackage.Resources;
using System;
using System.Collections.Generic;

namespace RentaZo.Project.ServerProject.SDLPackage
{
	internal class ServerSdlLqaResourceFunctions : SdlLqaResourceFunctions
	{
		private string serverAddress;
		private ServerProjectInfo projectInfo;
		private ServerProjectModificationRequest request;

		public ServerSdlLqaResourceFunctions(string serverAddress, ServerProjectInfo projectInfo, ServerProjectModificationRequest request, JobInfo jobInfo, TQA tqaInfo, bool importIntoExistingProject)
			: base(jobInfo, tqaInfo, importIntoExistingProject)
		{
			this.serverAddress = serverAddress;
			this.projectInfo = projectInfo;
			this.request = request;
		}

		protected override void CreateLQAResource(ResourceInfo resource)
		{
			ClientResourceManager.Instance.CreateResource(serverAddress, "LQA", resource);
		}

		/// <summary>
		/// Pulls the resource's latest properties, opens it, saves the model wrapped in
		/// XMLSerializedLQAModel and closes it again. The request is then set to report only the
		/// LQA light resource as changed, replacing any lists it already held.
		/// </summary>
		protected override void CreateSerializedLQAResource(ref LQAModel lqaModel, ResourceInfo resource)
		{
			ClientResourceManager.Instance.GetLatestProps(serverAddress, "LQA", new List<Guid>(1)
			{
				resource.Guid
			});
			ClientResourceManager.Instance.OpenResource(serverAddress, "LQA", resource.Guid);
			XMLSerializedLQAModel dataToSave = new XMLSerializedLQAModel(lqaModel, null);
			ClientResourceManager.Instance.SaveData(serverAddress, "LQA", resource.Guid, dataToSave);
			ClientResourceManager.Instance.CloseResource(serverAddress, resource.Guid);
			request.ChangedLightResources = new List<string>(1)
			{
				"LQA"
			};
			request.LightResChanges = new ServerProjectResourceInfo[1]
			{
				new ServerProjectResourceInfo(new ResourceRef(resource), "reg", "LQA")
			};
		}

		protected override string GetActualProjectName()
		{
			return projectInfo.Name;
		}
	}
}
