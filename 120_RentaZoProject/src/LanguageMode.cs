// No first-commit file holds this enum: written from its callers (the project's document grids, RentaZo.Project.cs,
// GridSettingsChanged). A multilingual project's documents show for the selected target language or for all of them.
namespace RentaZo.Project
{
    public enum LanguageMode
    {
        SelectedLang,
        AllLangs,
        // The same mode under the names other callers use.
        AllLang = AllLangs,
        MultiLingual = AllLangs,
    }
}
