using System;

namespace RentaZo.ClientBackup.Wizard.Navigation
{
	/// <summary>
	/// This is for the PageViewModels to produce the new PageViewModel
	/// and use this method to navigate
	/// </summary>
	internal interface INavigable
	{
		/// <summary>
		/// Takes a factory so the target view model is only built when navigation happens.
		/// </summary>
		void NavigateTo(Func<IPageViewModel> createViewModel);
	}
}
