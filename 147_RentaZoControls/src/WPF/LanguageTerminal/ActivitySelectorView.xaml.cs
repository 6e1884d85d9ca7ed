/*
 * Lets the user pick one of three activities through three toggle buttons that behave like a radio
 * group. The activities are translation, first review and second review. A click checks its own
 * button, clears the other two and raises that button's event. When SelectedActivity is set from
 * code or a binding, its change callback runs the same check-state update. Theme colours are
 * registered under a fixed control key at construction. Cleanup removes them, and it also runs
 * when the dispatcher begins shutting down.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Controls.CommonControls;

namespace RentaZo.Controls.WPF.LanguageTerminal
{
	/// <summary>
	/// Interaction logic for ActivitySelectorView.xaml
	/// </summary>
	public partial class ActivitySelectorView : UserControl
    {
        private static readonly string controlId = "Activity selector";

		public event ActivitySelectedDelegate Review1ActivitySelected = null;
		public event ActivitySelectedDelegate Review2ActivitySelected = null;
		public event ActivitySelectedDelegate TranslationActivitySelected = null;

        public delegate void ActivitySelectedDelegate( object sender, RoutedEventArgs e );

		public ActivitySelectorView()
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllWPFTexts( Assembly.GetExecutingAssembly(), this );

			// WPF does not invoke the change callback for a property's default value, so the
			// buttons are set here by hand to match the Translation default.
			updateSelectedActivityOnUi( LTProjectActivities.Translation );

			// Apply the colors set in the theme manager control.
			WpfColorSchemeRepository.AddSettings ( controlId, this.Resources );
            // Hooking dispatcher shutdown makes Cleanup run even if the owner never calls it.
            this.Dispatcher.ShutdownStarted += new EventHandler ( onShutdownStarted );
        }

        public LTProjectActivities SelectedActivity
		{
			get { return ( LTProjectActivities ) GetValue( SelectedActivityProperty ); }
			set { SetValue( SelectedActivityProperty, value ); }
		}

		public static readonly DependencyProperty SelectedActivityProperty = DependencyProperty.Register( "SelectedActivity", typeof( LTProjectActivities ), typeof( ActivitySelectorView ),
			new PropertyMetadata( LTProjectActivities.Translation, new PropertyChangedCallback( onSelectedActivityChanged ) ) );

		private static void onSelectedActivityChanged( DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs )
		{
			if ( dependencyObject as ActivitySelectorView is ActivitySelectorView activitySelectorView )
				activitySelectorView.updateSelectedActivityOnUi( activitySelectorView.SelectedActivity );
		}

		public void Cleanup()
        {
            WpfColorSchemeRepository.RemoveEntry ( controlId );
            // Delegates compare by target and method, so this new instance removes the handler
            // added in the constructor.
            this.Dispatcher.ShutdownStarted -= new EventHandler ( onShutdownStarted );
        }

        private void btnReview1Activity_Click( object sender, RoutedEventArgs e )
		{
			// The click handlers change only the button states and do not write SelectedActivity,
			// so the property keeps its previous value.
			updateSelectedActivityOnUi( LTProjectActivities.Review1 );
			if ( Review1ActivitySelected != null )
				Review1ActivitySelected( sender, e );
		}

		private void btnReview2Activity_Click( object sender, RoutedEventArgs e )
		{
			updateSelectedActivityOnUi( LTProjectActivities.Review2 );
			if ( Review2ActivitySelected != null )
				Review2ActivitySelected( sender, e );
		}

		private void btnTranslationActivity_Click( object sender, RoutedEventArgs e )
		{
			updateSelectedActivityOnUi( LTProjectActivities.Translation );
			if ( TranslationActivitySelected != null )
				TranslationActivitySelected( sender, e );
		}
        
        private void onShutdownStarted(object sender, EventArgs e)
        {
            this.Cleanup ( );
        }

		private void updateSelectedActivityOnUi( LTProjectActivities activity )
		{
			// Any value other than Review1 or Review2, including an undefined enum value, falls
			// through to the Translation case.
			switch ( activity )
			{
				case LTProjectActivities.Review1:
					btnReview1Activity.IsChecked = true;
					btnReview2Activity.IsChecked = false;
					btnTranslationActivity.IsChecked = false;
                    break;
                case LTProjectActivities.Review2:
                    btnReview1Activity.IsChecked = false;
					btnReview2Activity.IsChecked = true;
					btnTranslationActivity.IsChecked = false;
                    break;
                case LTProjectActivities.Translation:
				default:
					btnReview1Activity.IsChecked = false;
					btnReview2Activity.IsChecked = false;
					btnTranslationActivity.IsChecked = true;
                    break;
            }
		}
	}
}
