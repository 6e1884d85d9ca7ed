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
        ProjectAssignment = Project, SimpleProjectAssignment = Project, Simple = Minimal
    }
}
