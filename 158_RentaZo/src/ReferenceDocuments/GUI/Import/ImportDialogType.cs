/*
 * Two import dialog kinds: importing documents and importing reference files.
 */
namespace RentaZo.ReferenceDocuments.GUI.Import
{
    internal enum ImportDialogType
    {
        ImportDocuments,
        ImportReferenceFiles
    }
}
