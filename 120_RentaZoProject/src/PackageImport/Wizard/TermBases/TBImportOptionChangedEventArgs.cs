/*
 * Carries the option before and after an assignment to a termbase item's import option, for
 * TBImportOptionChanged handlers.
 */
namespace RentaZo.Project.PackageImport.Wizard.TermBases
{
	internal class TBImportOptionChangedEventArgs
	{
		public TBImportOption OldValue {get; private set;}
		public TBImportOption NewValue {get; private set;}

		public TBImportOptionChangedEventArgs(TBImportOption oldValue, TBImportOption newValue)
		{
			OldValue = oldValue;
			NewValue = newValue;
		}
	}
}
