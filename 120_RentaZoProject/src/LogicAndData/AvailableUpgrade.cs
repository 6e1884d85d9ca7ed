namespace RentaZo.Project.LogicAndData
{
    /// <summary>
    /// What the upgrade check found (written from its callers: UpgradeManager, NewVersionWarningViewModel, CheckUpgradeForm; no part holds it).
    /// </summary>
    public enum AvailableUpgrade
    {
        /// <summary>No newer version.</summary>
        None,
        /// <summary>A newer version the licence covers, not the newest.</summary>
        EligibleNewerVersion,
        /// <summary>The newest version, covered by the licence.</summary>
        EligibleNewestVersion,
        /// <summary>The newest version, not covered by the licence.</summary>
        NotEligibleNewestVersion,
        /// <summary>An older version than the newest, not covered by the licence.</summary>
        NotEligibleOldVersion
    }
}
