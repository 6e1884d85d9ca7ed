/*
 * Row shown in the confirm page's document list; the language code is turned into its display name
 * at construction, and the list groups and sorts by that name.
 */
using RentaZo.Languages;
using RentaZo.Project.PackageImport.Models.Package;

namespace RentaZo.Project.PackageImport.Wizard.ConfirmPackage
{
    internal class DocumentViewModel
    {
        public DocumentViewModel(string name, string languageCode)
        {
            Language = new Language(languageCode).DisplayName;
            Name = name;
        }
        public DocumentViewModel(PackageDocument document) : this(document.Name, document.LanguageCode)
        {
        }

        public string Language { get; }
        public string Name { get; }
    }
}
