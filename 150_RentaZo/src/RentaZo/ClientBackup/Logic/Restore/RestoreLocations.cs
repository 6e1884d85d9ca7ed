namespace RentaZo.ClientBackup.Logic.Restore
{
    using global::RentaZo.Controls;
    using global::RentaZo.Controls.Application;
    using global::RentaZo.Controls.Application.GlobalSettings;
    using global::RentaZo.Controls.Application.UserSettings;
    using global::RentaZo.Controls.ResFx;

    /// <summary>
    /// Stores the locations of resource files. The values are loaded from the current settings during instantiation.
    /// </summary>
    public class RestoreLocations
    {
        private readonly string projectsFolder;

        private readonly string projectsCustomPath;

        private readonly string archivedProjectsFolder;

        private readonly string archivedProjectsCustomPath;

        private readonly string localResourcePath;

        /// <summary>
        /// Initializes a new instance of the <see cref="RestoreLocations"/> class.
        /// </summary>
        public RestoreLocations()
        {
            // Each settings store is reloaded first so the captured values come from the stored
            // settings rather than from copies cached earlier in the session.
            AppPreferences.Reload();
            LightResourcePath.Reload();
            UserApplicationData.Reload();
            // The folder and custom-path pairs are kept privately because Save writes these back,
            // not the Projects and ArchivedProjects values exposed below.
            projectsFolder = UserApplicationData.Instance.ProjectsFolder;
            projectsCustomPath = UserApplicationData.Instance.ProjectsCustomPath;
            archivedProjectsFolder = UserApplicationData.Instance.ArchivedProjectsFolder;
            archivedProjectsCustomPath = UserApplicationData.Instance.ArchivedProjectsCustomPath;
            this.TranslationMemories = AppPreferences.Instance.TMPath;
            this.TermBases = AppPreferences.Instance.TBPath;
            this.Corpora = AppPreferences.Instance.CorpusPath;
            this.Muses = AppPreferences.Instance.MusePath;
            localResourcePath = LightResourcePath.Instance.LocalResourcePath;
            // Falls back to the default folder when no local resource path is set, so this value
            // is filled even for a user who never chose one.
            this.LightResources = LightResourcePath.Instance.GetLocalResourcePathOrDefault();
            this.Projects = UserApplicationData.Instance.ProjectsPath;
            this.ArchivedProjects = UserApplicationData.Instance.ArchivedProjectsPath;
        }

        /// <summary>
        /// Gets the location of the translation memories.
        /// </summary>
        public string TranslationMemories { get; }

        /// <summary>
        /// Gets the location of the term bases.
        /// </summary>
        public string TermBases { get; }

        /// <summary>
        /// Gets the location of the reference documents corpora.
        /// </summary>
        public string Corpora { get; }

        /// <summary>
        /// Gets the location of the muses.
        /// </summary>
        public string Muses { get; }

        /// <summary>
        /// Gets the location of the local light resources.
        /// </summary>
        public string LightResources { get; }

        /// <summary>
        /// Gets the location of the projects.
        /// </summary>
        public string Projects { get; }

        /// <summary>
        /// Gets the location of the archived projects.
        /// </summary>
        public string ArchivedProjects { get; }

        /// <summary>
        /// Save the locations in the current RentaZo.
        /// </summary>
        public void Save()
        {
            // Every store is reloaded right before its fields are set, so whatever else the file
            // holds is written back as it is now on disk and only the location fields change.
            AppPreferences.Reload();
            AppPreferences.Instance.TMPath = this.TranslationMemories;
            AppPreferences.Instance.TBPath = this.TermBases;
            AppPreferences.Instance.CorpusPath = this.Corpora;
            AppPreferences.Instance.MusePath = this.Muses;
            AppPreferences.Save();

            LightResourcePath.Reload();
            LightResourcePath.Instance.LocalResourcePath = localResourcePath;
            LightResourcePath.Save();

            UserApplicationData.Reload();
            // The projects locations are restored through their folder and custom-path settings,
            // the ones captured at construction.
            UserApplicationData.Instance.ProjectsFolder = projectsFolder;
            UserApplicationData.Instance.ProjectsCustomPath = projectsCustomPath;
            UserApplicationData.Instance.ArchivedProjectsFolder = archivedProjectsFolder;
            UserApplicationData.Instance.ArchivedProjectsCustomPath = archivedProjectsCustomPath;
            UserApplicationData.Instance.saveUserAppData();
        }
    }
}
