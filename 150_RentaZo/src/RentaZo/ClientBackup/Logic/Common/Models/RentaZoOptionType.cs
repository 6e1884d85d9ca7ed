/*
 * Categories of option: user settings, default and pinned resources, auto-correct settings.
 */
namespace RentaZo.ClientBackup.Logic.Common.Models
{
    public enum RentaZoOptionType
    {
        UserSettings,
        DefaultResources,
        PinnedResources,
        AutoCorrectSettings
    }
}
