/*
 * Holds the project list's column identifiers as string constants, so code refers to each column
 * through one shared name instead of repeated literals.
 */
namespace RentaZo.Project.ProjectList
{
    internal static class ColumnNames
    {
        /// <summary>
        /// Each value equals its constant's name, but the two are independent: renaming a constant
        /// leaves the stored string unchanged until the value is edited too.
        /// </summary>
        public const string Alert = "Alert";
        public const string Archived = "Archived";
        public const string CreatedAt = "CreatedAt";
        public const string CreatedBy = "CreatedBy";
        public const string Deadline = "Deadline";
        public const string Export = "Export";
        public const string Languages = "Languages";
        public const string Name = "Name";
        public const string LastAccessed = "LastAccessed";
        public const string LastModified = "LastModified";
        public const string Location = "Location";
        public const string MetaClient = "MetaClient";
        public const string MetaDomain = "MetaDomain";
        public const string MetaProject = "MetaProject";
        public const string MetaSubject = "MetaSubject";
        public const string PhysicalSize = "PhysicalSize";
        /// <summary>
        /// Progress has an overall column plus one column for each role: the translator and two
        /// reviewers.
        /// </summary>
        public const string Progress = "Progress";
        public const string ProgressReviewer1 = "ProgressReviewer1";
        public const string ProgressReviewer2 = "ProgressReviewer2";
        public const string ProgressTranslator = "ProgressTranslator";
        public const string Size = "Size";
        public const string Type = "Type";
        public const string WorkflowStatus = "WorkflowStatus";
    }
}
