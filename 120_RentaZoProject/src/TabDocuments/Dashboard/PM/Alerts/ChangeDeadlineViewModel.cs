/*
 * Holds the deadline chosen in ChangeDeadlineDialog; it starts at the current time, and three
 * commands set it to now plus 1, 3 or 7 days.
 */
using GalaSoft.MvvmLight ;
using GalaSoft.MvvmLight.Command ;

using System ;
using System.Windows.Input ;

namespace RentaZo.Project.TabDocuments.Dashboard.PM.Alerts
{
    public class ChangeDeadlineViewModel : ViewModelBase
    {
        private DateTime selectedDate ;

        public DateTime SelectedDate
        {
            get { return selectedDate ; }
            set { Set( nameof( SelectedDate ), ref selectedDate, value ) ; }
        }

        public ChangeDeadlineViewModel()
        {
            selectedDate = DateTime.Now ;
            ByOneDayCommand = new RelayCommand( () => extendSelectedDate( 1 ) ) ;
            ByThreeDaysCommand = new RelayCommand( () => extendSelectedDate( 3 ) ) ;
            ByOneWeekCommand = new RelayCommand( () => extendSelectedDate( 7 ) ) ;
        }

        public ICommand ByOneDayCommand { get; private set; }
        public ICommand ByThreeDaysCommand { get; private set; }
        public ICommand ByOneWeekCommand { get; private set; }

        /// <summary>
        /// Counts from the current time, not from the date already selected, so pressing the
        /// one-day command twice still gives now plus one day.
        /// </summary>
        private void extendSelectedDate( int days )
        {
            SelectedDate = DateTime.Now.AddDays( days ) ;
        }
    }
}
