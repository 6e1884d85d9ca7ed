/*
 * Calls a page receives when navigation moves onto it or away.
 */
namespace RentaZo.ClientBackup.Wizard.Navigation
{
	internal interface INavigationLifecycle
	{
		void NavigatedTo();

		void NavigatedFrom();
	}
}
