using System;
using System.IO;

namespace RentaZo.Project
{
    /// <summary>
    /// Describes a manager for custom code associated with a project.
    /// </summary>
    public class CustomCodeExecutionManager
    {
        public CustomCodeExecutionManager(ProjectDocument projectDocument)
        {
            this.projectDocument = projectDocument;
        }

        /// <summary>
        /// When given an action's GUID, returns the path on disk to its package.
        /// </summary>
        public string GetCodePath(Guid actionId)
        {
            return GetCodePath(projectDocument.ProjectDirectory, actionId);
        }

        /// <summary>
        /// When given an action's GUID, returns the path on disk to its package.
        /// </summary>
        public static string GetCodePath(string projectDirectory, Guid actionId)
        {
            // Gives <projectDirectory>\Scripting\Code\<actionId>, with the GUID in its default "D"
            // format.
            return Path.Combine(projectDirectory, CodeSubDirectory, actionId.ToString());
        }

        /// <summary>
        /// Returns the path to the data directory associated with a project.
        /// </summary>
        public string GetDataPath()
        {
            return GetDataPath(projectDocument.ProjectDirectory);
        }

        /// <summary>
        /// Returns the path to the data directory associated with a project.
        /// </summary>
        public static string GetDataPath(string projectDirectory)
        {
            return Path.Combine(projectDirectory, DataSubDirectory);
        }

        /// <summary>
        /// Determines whether a directory containing custom code exists for a project.
        /// </summary>
        public bool CustomCodeDirectoryExists()
        {
            return CustomCodeDirectoryExists(projectDocument.ProjectDirectory);
        }

        /// <summary>
        /// Determines whether a directory containing custom code exists for a project.
        /// </summary>
        public static bool CustomCodeDirectoryExists(string projectDirectory)
        {
            // Checks only that the code folder exists, not that any action folder under it exists.
            return Directory.Exists(Path.Combine(projectDirectory, CodeSubDirectory));
        }

        #region Private members
        private readonly ProjectDocument projectDocument;
        /// <summary>
        /// Backslash separators make these paths Windows-specific.
        /// </summary>
        private static readonly string CodeSubDirectory = "Scripting\\Code";
        private static readonly string DataSubDirectory = "Scripting\\Data";
        #endregion
    }
}
