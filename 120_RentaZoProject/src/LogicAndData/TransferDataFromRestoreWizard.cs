/*
 * Carries a restore wizard's results: the projects to restore, the path in use and a map from
 * project Guid to name read from XML. Both constructors store the given references without copying
 * them.
 */
using System;
using System.Collections.Generic;
using RentaZo.Project.Dialogs;

namespace RentaZo.Project.LogicAndData
{
    public class TransferDataFromRestoreWizard
    {
        /// <summary>
        /// A value type, so changing an element read from the list needs the changed copy written
        /// back into the list.
        /// </summary>
        public struct ProjectData
        {
            public Guid projectGuid;
            public string name;
            public bool addOrUpdate;
        }
        private List<ProjectData> projectDataToBeRestored;
        public List<ProjectData> ProjectDataToBeRestored
        {
            get 
            {
                return projectDataToBeRestored;
            }
            set
            {
                projectDataToBeRestored = value;
            }
        }

        private string currentlyUsedPath;
        public string CurrentlyUsedPath
        {
            get
            {
                return currentlyUsedPath;
            }
            set
            {
                currentlyUsedPath = value;
            }
        }

        private Dictionary<Guid, string> projectName_GuidDictFromXML;
        public Dictionary<Guid, string> ProjectName_GuidDictFromXML
        {
            get
            {
                return projectName_GuidDictFromXML;
            }
            set
            {
                projectName_GuidDictFromXML = value;
            }
        }

        /// <summary>
        /// Only the list is created here; CurrentlyUsedPath and the dictionary stay null until set.
        /// </summary>
        public TransferDataFromRestoreWizard()
        {
            projectDataToBeRestored = new List<ProjectData>();
        }

        public TransferDataFromRestoreWizard(List<ProjectData> newProjectData, string newCurrentlyUsedPath, Dictionary<Guid, string> newProjName_GuidDict)
        {
            projectDataToBeRestored = newProjectData;
            currentlyUsedPath = newCurrentlyUsedPath;
            projectName_GuidDictFromXML = newProjName_GuidDict;
        }
    }
}
