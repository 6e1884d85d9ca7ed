/*
 * Builds an LQA model from the package's TQA data and hands it back through the ref parameter.
 * When the import goes into an existing project, it stops there. Otherwise it registers a new LQA
 * resource under a unique name, then serializes the model into that resource. Subclasses supply
 * the project name and the two resource-creation steps.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.DocConverterFramework.Sdk;
using System;
using RentaZo.CoreStructures;

namespace RentaZo.Project.ImportExport.SDLPackage.Resources
{
    public abstract class SdlLqaResourceFunctions
    {
        #region members
        private JobInfo _jobInfo;
        private TQA _tqaInfo;
        private bool _importIntoExistingProject;
        #endregion

        protected SdlLqaResourceFunctions(JobInfo jobInfo, TQA tqaInfo, bool importIntoExistingProject)
        {
            _jobInfo = jobInfo;
            _tqaInfo = tqaInfo;
            _importIntoExistingProject = importIntoExistingProject;
        }

        protected abstract string GetActualProjectName();
        protected abstract void CreateLQAResource(ResourceInfo resource);
        protected abstract void CreateSerializedLQAResource(ref LQAModel lqaModel, ResourceInfo resource);

        public bool ImportTQA(ref LQAModel lqaModel)
        {
            _jobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("SdlPackageImport.JobInfo.ImportLQAModel"));

            lqaModel = _tqaInfo.BuildLQAModelFromPackage(GetActualProjectName());

            // For an existing project, the caller gets the model but no resource is created or
            // serialized.
            if (_importIntoExistingProject)
            {
                return true;
            }

            ResourceInfo lqaResInfo = (ResourceInfo)System.Activator.CreateInstance(ResourceManager.Instance.GetResourceType("LQA").ResourceInfoType);
            lqaResInfo.Name = lqaModel.Name;

            bool created = false;
            int counter = 0;
            // A name collision raises ResouceAlreadyExistsException, and the loop retries with
            // base + "_" + counter. For a model named "Model", the tries are "Model", then
            // "Model_0", then "Model_1". Any other exception ends the import.
            while (!created)
            {
                try
                {
                    CreateLQAResource(lqaResInfo);
                    created = true;
                }
                catch (ResouceAlreadyExistsException)
                {
                    lqaResInfo.Name = lqaModel.Name + "_" + counter;
                    counter++;
                    created = false;
                }
            }

            CreateSerializedLQAResource(ref lqaModel, lqaResInfo);

            return true;
        }
    }
}
