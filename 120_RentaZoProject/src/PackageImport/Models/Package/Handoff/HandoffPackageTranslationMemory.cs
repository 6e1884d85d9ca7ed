/*
 * Adds the in-package path to a translation memory from a handoff package; the path is not
 * null-checked, unlike the base's name and languages.
 */
namespace RentaZo.Project.PackageImport.Models.Package.Handoff
{
    public class HandoffPackageTranslationMemory : PackageTranslationMemory
    {
        public HandoffPackageTranslationMemory(string name, string sourceLanguage, string targetLanguage, string path, bool isRemote) : 
            base(name, sourceLanguage, targetLanguage, isRemote)
        {
            Path = path;
        }

        public string Path { get; }
    }
}
