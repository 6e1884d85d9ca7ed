namespace RentaZo.Controls.ResFx
{
    /// <summary>
    /// The numbers are fixed explicitly, so existing values must not be renumbered.
    /// </summary>
    public enum ResourceControlDisplayMode
    {
        Global = 0,
        Project = 1,
        ServerProject = 2,
        Minimal = 3,
        LocalDefaults = 4,
        ServerDefaults = 5,
        // Names 022's ignore-list controls give the same modes (the mode is never saved by name).
        Full = Global, ServerAndLocal = Global, Multilingual = Global, MonoLingualGlobal = Global,
        ProjectAssignment = Project, SimpleProjectAssignment = Project, Simple = Minimal,
        // 120's project settings: a local project's (grouped) view, and the compact one of an online project's page.
        LocalGroupedView = Project, Compact = Minimal,
        // The general list as 120 (key shortcuts, project templates), 210 (LQA), 048 (stopwords) and 064 (filter configs) name it;
        // 136's TM settings picker without toolbars; 120's default-resource pages for the client and the server.
        Normal = Global, Viewing = Global, fullGui = Global, PureManagement = Global, MainWindow = Global,
        NoToolbars = Minimal, ProjectGlobalSettingsForClient = LocalDefaults, ProjectGlobalSettingsForServer = ServerDefaults,
        // Modes that only their own control tests for (120's export paths, 210's segmentation rules); no caller sets them yet.
        TranslationMemoriesOnly = 6,
        PluginOption = 7,
        LanguageTabs = 8,
        NoLanguageTabs = 9
    }
}
