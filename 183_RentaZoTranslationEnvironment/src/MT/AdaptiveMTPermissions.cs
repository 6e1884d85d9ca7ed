namespace RentaZo.TranslationEnvironment.MT
{
    /// <summary>
    /// The allowed sets of users in Adaptive MT.
    /// Keep in sync with EF.
    /// </summary>
    public enum AdaptiveMTPermissions
    {
        /// <summary>
        /// The numeric values are persisted, so do not renumber them.
        /// </summary>
        AnyUser = 0,
        AnyReviewer = 1,
        Reviewer2 = 2,
        SelectedGroups = 3,
        // What 210's MTLegacySettingsMigrator gives migrated settings (the adaptive MT plug-in learns in every document).
        PerEveryDocument = 4,
    }
}
