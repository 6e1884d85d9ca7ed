using System.Collections.Generic;

namespace RentaZo.Project.ProjectList
{
    /// <summary>
    /// Provides additions to columnconfig.
    /// Defines additional columns that are not part of DevExpress gridview as columns, for ProjectList and the gridview in selector dialogs.
    /// </summary>
    internal static class ColumnConfigAdditions
    {
        /// <summary>
        /// Naming convention for ProjectList additional header column visibility xrefs.
        /// </summary>
        public static readonly string ColumnTemplateNameFormat = "Column{0}Template";

        /// <summary>
        /// Naming convention for ProjectList additional header column visibility ability view (right click) menu items.
        /// </summary>
        public static readonly string MenuItemNameFormat = 
            "miIsCol{0}Visible";

        /// <summary>
        /// Naming convention for ProjectList additional header columns.
        /// </summary>
        public static readonly string HeaderLocalizationKeyFormat = "ProjectList.Header.{0}";

        /// <summary>
        /// Returns a dictionary that contains the pairs (column name, set of <see cref="ProjectListLayouts"/>).
        /// If a column has this value in this dictionary, then this column will be visible in the <see cref="ProjectListLayouts"/> defined.
        /// Otherwise it will be not visible.
        /// </summary>
        public static Dictionary<string, HashSet<ProjectListLayouts>> GetColumnLayoutSettings()
        {
            // Archived is shown in both LocalArchived and RemoteArchived.
            HashSet<ProjectListLayouts> localArchivedLayout = new HashSet<ProjectListLayouts>()
            {
                ProjectListLayouts.LocalArchived,
                ProjectListLayouts.RemoteArchived
            };
            // LastAccessed and Location are shown in Local and LocalArchived, never in a remote
            // layout.
            HashSet<ProjectListLayouts> localOnlineAndCloudOnlineLayout = new HashSet<ProjectListLayouts>()
            {
                ProjectListLayouts.Local,
                ProjectListLayouts.LocalArchived
            };
            // PhysicalSize is shown only in LocalArchived.
            HashSet<ProjectListLayouts> localOnlyLayout = new HashSet<ProjectListLayouts>() { ProjectListLayouts.LocalArchived };
            HashSet<ProjectListLayouts> remoteLayout = new HashSet<ProjectListLayouts>() { ProjectListLayouts.Remote };
            // Each call builds new sets and a new dictionary. Within one result, keys share set
            // instances: changing the set for Alert also changes Export and LastModified. Keys are
            // matched case-sensitively, and a column without a key gets no entry.
            return new Dictionary<string, HashSet<ProjectListLayouts>>()
                {
                    { "Alert", remoteLayout },
                    { "Archived", localArchivedLayout },
                    { "Export", remoteLayout },
                    { "LastAccessed", localOnlineAndCloudOnlineLayout },
                    { "LastModified", remoteLayout },
                    { "Location", localOnlineAndCloudOnlineLayout },

                    { "PhysicalSize", localOnlyLayout },

                };
        }
    }
}
