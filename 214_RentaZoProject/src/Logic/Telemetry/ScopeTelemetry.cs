namespace RentaZo.Project.Logic.Telemetry
{
    /// <summary>
    /// Scope telemetry values.
    /// </summary>
    public static class ScopeTelemetry
    {
        /// <summary>
        /// The entire project
        /// </summary>
        public const string Project = "project";

        /// <summary>
        /// All selected documents.
        /// </summary>
        public const string SelectedDocuments = "selectedDocuments";

        /// <summary>
        /// Documents that are currently open in a tab
        /// </summary>
        public const string OpenDocuments = "openDocuments";

        /// <summary>
        /// Currently viewed document in an open tab
        /// </summary>
        public const string ActiveDocuments = "activeDocuments";

        /// <summary>
        /// Rows from cursor till end of the currently viewed document
        /// </summary>
        public const string FromCursor = "fromCursor";

        /// <summary>
        /// Selected text.
        /// </summary>
        public const string Selection = "selection";

        /// <summary>
        /// Unknown scope.
        /// </summary>
        public const string None = "none";

        /// <summary>
        /// Converts the <see cref="Scope"/> to telemetry
        /// scope enumeration.
        /// </summary>
        public static string ConvertScope(Scope scope)
        {
            // Several internal scopes fold into one telemetry value, so reports stay comparable
            // when new selectors are added under an existing group.
            switch(scope)
            {
                case Scope.Project:
                case Scope.ProjectForSelectedLanguages:
                case Scope.ProjectViews:
                    return Project;

                case Scope.SelectedDocuments:
                case Scope.SpecifiedDocuments:
                case Scope.SelectedNamedViews:
                    return SelectedDocuments;

                case Scope.OpennedDocuments:
                case Scope.OpennedViews:
                    return OpenDocuments;

                case Scope.ActiveDocument:
                    return ActiveDocuments;

                case Scope.FromCursor:
                    return FromCursor;

                case Scope.Selection:
                    return Selection;

                // Unlisted scopes are reported as "none" instead of throwing.
                default:
                    return None;
            }
        }
    }
}
