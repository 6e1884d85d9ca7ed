/*
 * Carries the previous and new import option that PackageTMItemViewModel passes to
 * TMImportOptionChanged listeners on each assignment.
 */
namespace RentaZo.Project.PackageImport.Wizard.TranslationMemories
{
    internal class TMImportOptionChangedEventArgs
    {
        public TMImportOption OldValue { get; private set; }
        public TMImportOption NewValue { get; private set; }

        public TMImportOptionChangedEventArgs(TMImportOption oldValue, TMImportOption newValue)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }
    }
}
