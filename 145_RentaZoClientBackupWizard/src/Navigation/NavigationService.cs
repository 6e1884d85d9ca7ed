/*
 * Holds one process-wide navigator that Initialize creates around an INavigable; it switches
 * wizard pages and tells the outgoing and incoming page view models. Initialize must run before
 * Instance is used, and calling it again replaces the instance and forgets the current page.
 */
using System;
using RentaZo.ClientBackup.Wizard.Navigation;

namespace RentaZo.ClientBackup.Wizard.Navigation
{
  internal class NavigationService
  {
    private readonly INavigable navigable;
    private NavigationService(INavigable navigable) => this.navigable = navigable ?? throw new ArgumentNullException(nameof(navigable));

    public static NavigationService Instance { get; private set; }
    public static void Initialize(INavigable navigable)
    {
      if (navigable == null)
        throw new ArgumentNullException(nameof(navigable));

      Instance = new NavigationService(navigable);
    }

    private IPageViewModel currentViewModel;
    public void NavigateTo(IPageViewModel viewModel)
    {
      // The order is: the old page gets NavigatedFrom, the new page is shown, then the new page
      // gets NavigatedTo. A null view model only clears the current page.
      currentViewModel?.NavigatedFrom();
      navigable.NavigateTo(() => viewModel);
      currentViewModel = viewModel;
      viewModel?.NavigatedTo();
    }
  }
}
