/*
 * Modal dialog for choosing a new deadline. Outside the designer, the constructor localizes its
 * texts and binds a new ChangeDeadlineViewModel, and SelectedDate reads the chosen value back from
 * it. OK accepts only a date that is not in the past, and both F1 and the Help button open the
 * same help page.
 */
using RentaZo.Common;
using RentaZo.Controls;

using System ;
using System.Windows ;
using System.Windows.Input ;

namespace RentaZo.Project.TabDocuments.Dashboard.PM.Alerts
{
    /// <summary>
    /// Interaction logic for ChangeDeadlineDialog.xaml
    /// </summary>
    public partial class ChangeDeadlineDialog : Window
    {
        public ChangeDeadlineDialog()
        {
            InitializeComponent() ;
            if( WPFDesignHelper.IsDesigning() )
            { return ; }

            ControlLocalizer.Instance.SetAllWPFTexts( System.Reflection.Assembly.GetExecutingAssembly(), this ) ;
            this.DataContext = new ChangeDeadlineViewModel() ;
        }

        public DateTime SelectedDate
        {
            // Relies on the constructor having set the view model, which is skipped at design
            // time.
            get { return ( DataContext as ChangeDeadlineViewModel ).SelectedDate ; }
        }

        private void btnOk_Click( object sender, RoutedEventArgs e )
        {
            // A past date throws a UserException before DialogResult is set, so the dialog is not
            // accepted.
            if (SelectedDate < DateTime.Now)
            {
                throw new UserException(ExceptionMessageSources.UserException, "Dashboard.Alerts.ChangeDeadlineDialog.PastTimeSet.Message");
            }

            this.DialogResult = true ;
            this.Close() ;
        }

        private void btnHelp_Click( object sender, RoutedEventArgs e )
        {
            HelpHelper.ShowHelp( "Extend-deadline.html" ) ;
        }

        private void Window_OnKeyDown( object sender, KeyEventArgs e )
        {
            if( e.Key == Key.F1 )
            { btnHelp_Click( null, null ) ; }
        }

    }
}
