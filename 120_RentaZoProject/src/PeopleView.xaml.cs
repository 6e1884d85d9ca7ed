/*
 * Hosts the people screen's tabs. Outside the designer it localizes texts and then sets the given
 * view model as DataContext.
 */
namespace RentaZo.Project
{
  using System.Reflection;
  using System.Windows.Controls;

  using RentaZo.Controls;

  /// <summary>
  /// Interaction logic for PeopleView.xaml
  /// </summary>
  internal partial class PeopleView : UserControl
  {
    public PeopleView(PeopleViewModel model)
    {
      this.InitializeComponent();

      if (WPFDesignHelper.IsDesigning())
      {
        return;
      }

      ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
      this.DataContext = model;
    }

    public bool IsLanguagesRolesTabSelected
    {
      get
      {
        // Compares the selected TabItem's element name with "tabLanguagesRoles".
        return (this.tabControl.SelectedItem as TabItem).Name == "tabLanguagesRoles";
      }
    }
  }
}
