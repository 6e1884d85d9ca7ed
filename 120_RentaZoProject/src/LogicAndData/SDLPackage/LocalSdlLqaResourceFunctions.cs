/*
 * Provides project-local storage of LQA models for SDL package imports: resources go through the
 * client resource manager, and the project name comes from the project document.
 */
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Project.ImportExport.SDLPackage.Resources;
using RentaZo.TranslationEnvironment.LQA;
using System;

namespace RentaZo.Project.LogicAndData.SDLPackage
{
	internal class LocalSdlLqaResourceFunctions : SdlLqaResourceFunctions
	{
		private ProjectDocument projectDoc;
		public LocalSdlLqaResourceFunctions(ProjectDocument projectDoc, JobInfo jobInfo, TQA tqaInfo, bool importIntoExistingProject) : base(jobInfo, tqaInfo, importIntoExistingProject)
		{
			this.projectDoc = projectDoc;
		}

		protected override void CreateLQAResource(ResourceInfo resource)
		{
			ClientResourceManager.Instance.CreateResource(resource.Url, "LQA", resource);
		}

		/// <summary>
		/// Order matters: the resource is opened before saving and closed after, and the serialized
		/// model carries the stored data's current timestamp. Only then is the resource added to
		/// the project's LQA resources.
		/// </summary>
		protected override void CreateSerializedLQAResource(ref LQAModel lqaModel, ResourceInfo resource)
		{
			ClientResourceManager.Instance.OpenResource(resource.Url, "LQA", resource.Guid);
			var serLQA = new XMLSerializedLQAModel(lqaModel, null)
			{
				Timestamp = ResourceManager.Instance.ResourceDataManager.GetDataInfo(resource.Guid).TimeStamp
			};

			ClientResourceManager.Instance.SaveData(resource.Url, "LQA", resource.Guid, serLQA);
			ClientResourceManager.Instance.CloseResource(resource.Url, resource.Guid);
			this.projectDoc.LQAModelResources.AddToProject(resource);
		}

		protected override string GetActualProjectName()
		{
			return this.projectDoc.ProjectName;
		}
	}
}
