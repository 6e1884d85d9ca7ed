namespace RentaZo.ReferenceDocuments.Common
{
    public enum RefDocImportModeEnum
    {
        Normal = 0,
        ImportAs,
        Bilingual,
        ImportFolder,
        Binary,
        // The modes of 158's reference document file dialog (OpenFileDialogRefDocExtender): the format of the files
        // guessed from them, bilingual files only, files taken as bilingual, files taken as monolingual.
        EducatedGuess,
        DefinitelyBilingual,
        AssumeBilingual,
        AssumeMonolingual
    }
}
