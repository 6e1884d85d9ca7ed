/*
 * Plain holder of the options that LocalProjectCloneHelper reads: the source project folder, the
 * new project name, and three flags that decide whether TMs and termbases, corpora and light
 * resources are carried into the clone.
 */
namespace RentaZo.Project.LogicAndData
{
    public class LocalProjectCloneSettings
    {
        private string oldProjectDirectory;
        private string projectName;
        private bool cloneTMsAndTBs;
        private bool cloneCorpora;
        private bool cloneLightResources;

        /// <summary>
        /// When false, both the project info's TM and TB collections and the template's TMs and
        /// termbases are emptied.
        /// </summary>
        public bool CloneTMsAndTBs
        {
            get
            {
                return cloneTMsAndTBs;
            }
            set
            {
                cloneTMsAndTBs = value;
            }
        }

        /// <summary>
        /// When false, corpus references are removed from the project info and from the template
        /// data.
        /// </summary>
        public bool CloneCorpora
        {
            get
            {
                return cloneCorpora;
            }
            set
            {
                cloneCorpora = value;
            }
        }

        /// <summary>
        /// When true, the non-template path copies resources from the old folder. When false, the
        /// template path empties the template's light resources.
        /// </summary>
        public bool CloneLightResources
        {
            get
            {
                return cloneLightResources;
            }
            set
            {
                cloneLightResources = value;
            }
        }

        /// <summary>
        /// Must contain project.mprx and, for template-based projects, the template file; the
        /// template path also uses this folder as the new document's directory.
        /// </summary>
        public string OldProjectDirectory
        {
            get
            {
                return oldProjectDirectory;
            }
            set
            {
                oldProjectDirectory = value;
            }
        }

        /// <summary>
        /// Used as the new project's name and, without a template, as its folder name under the
        /// projects path; it is not validated here.
        /// </summary>
        public string ProjectName
        {
            get
            {
                return projectName;
            }
            set
            {
                projectName = value;
            }
        }
    }
}
