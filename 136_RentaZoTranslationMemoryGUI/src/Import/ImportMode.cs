namespace RentaZo.TranslationMemory.GUI.Import
{
    /// <summary>
    /// Explicit values starting at zero, so the default is importing into the selected memory.
    /// </summary>
    public enum ImportMode
    {
        ImportIntoSelected = 0,
        ImportIntoNew = 1,
        ImportIntoSeparateNew = 2,
        // BatchImportWizardNewTmCreationPageModel's name for importing into the selected memory.
        UseSelectedTm = ImportIntoSelected
    }
}
