/*
 * Shows per-user availability rows in a calendar of day columns, with a date header and an overlay
 * grid for weekend, today and deadline borders. InitAsync records the request, shows the loading
 * panel, awaits the data provider, drops results that a newer request has replaced, then on the
 * dispatcher applies the settings, sizes the grid, filters users and redraws the decorations.
 * UpdateCalendar applies small changes in place or starts a new InitAsync with a cloned request
 * when data must be reloaded. When the grid descriptor reports a new visible column range, every
 * row is reattached and the header and overlay are rebuilt. FilterUsers, setCalendarSize and
 * AreThereOmittedUsers dereference availabilityList, so they need a completed InitAsync first; in
 * free browsing mode FilterUsers also needs SetFilterViewModel.
 */
using RentaZo.ApplicationFramework.Controls.WPF.SmoothPanel;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar.DataProvider;
using RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar.FilterControl;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Grid = System.Windows.Controls.Grid; // not RentaZo.Controls.Grid (the old rich text box grid)
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar
{
	public partial class AvailabilityControl: UserControl
	{
		/// <summary>
		/// Shared by all instances; both brushes are frozen in the static constructor so they
		/// cannot be modified and can be shared freely.
		/// </summary>
		private static LinearGradientBrush todayColor;
		private static SolidColorBrush weekendColor;
		private HeaderWidthConverter headerWidthConverter;
		private Border todayBorder;
		private Border deadlineBorder;
		private List<TextBlock> dateTextBlocks;
		/// <summary>
		/// The rows lvItems actually displays: the filtered internal vendors only.
		/// </summary>
		private ObservableCollection<UserAvailabilityDataContext> availabilitiesFiltered;
		/// <summary>
		/// Full, unfiltered result of the last successful load.
		/// </summary>
		private List<UserAvailabilityDataContext> availabilityList;
		private SmoothPanelGridDescriptor gridDescriptor;
		private SmoothPanelConfig smoothPanelConfig;
		/// <summary>
		/// Current request; InitAsync compares it by reference to detect that a newer request has
		/// replaced the one it awaited.
		/// </summary>
		private CalendarInitParams lastCalendarParams;
		private FilterControlViewModel filterViewModel;
		private bool isBusy;
		/// <summary>
		/// Set by FilterUsers when a user passed the filters but was hidden for not being an
		/// internal vendor; read by AreThereOmittedUsers in free browsing mode.
		/// </summary>
		private bool nonInternalVendorsOmitted;
		/// <summary>
		/// Pool of weekend overlay borders, grown or shrunk by updateWeekends and reused between
		/// redraws.
		/// </summary>
		private List<Border> brdWeekends = new List<Border>();
		private CalendarSettings calendarSettings = new CalendarSettings();
		/// <summary>
		/// Last published set of filtered user GUIDs; OnFilteredUsersChanged fires only when a new
		/// filter result differs from it.
		/// </summary>
		private HashSet<Guid> filteredUserGuids = new HashSet<Guid>();

		public event Action OnDataReady;
		public event Action OnBusy;
		public event Action OnFilteredUsersChanged;
		public SmoothPanelConfig SmoothPanelConfig => smoothPanelConfig;
		public List<UserAvailabilityDataContext> AvailabilityList => availabilityList;
		/// <summary>
		/// Throws if read before InitAsync has stored any parameters.
		/// </summary>
		public int CalendarSize => lastCalendarParams.CalendarSize;

		static AvailabilityControl( )
		{
			weekendColor = new SolidColorBrush( Color.FromRgb( 242, 242, 242 ) );

			todayColor = new LinearGradientBrush();
			todayColor.StartPoint = new Point( 0, 0 );
			todayColor.EndPoint = new Point( 1, 0 );
			// Horizontal gradient: transparent at offset 0, full color from 0.7 to 1, so the today
			// column fades in from its left edge.
			GradientStop todayColorStop = new GradientStop() { Offset = 1, Color = Color.FromRgb( 225, 235, 249 ) };
			todayColor.GradientStops.Add( todayColorStop );
			todayColorStop = new GradientStop() { Offset = 0.7, Color = Color.FromRgb( 225, 235, 249 ) };
			todayColor.GradientStops.Add( todayColorStop );
			todayColorStop = new GradientStop() { Offset = 0, Color = Color.FromArgb( 0, 225, 235, 249 ) };
			todayColor.GradientStops.Add( todayColorStop );
			todayColor.Freeze();
			weekendColor.Freeze();
		}

		public AvailabilityControl( )
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllWPFTexts( System.Reflection.Assembly.GetExecutingAssembly(), this );

			headerWidthConverter = new HeaderWidthConverter();

			todayBorder = new Border() { IsHitTestVisible = false, Background = todayColor };

			deadlineBorder = new Border()
			{
				Background = Brushes.LightSkyBlue,
				Width = 3,
				HorizontalAlignment = System.Windows.HorizontalAlignment.Right
			};

			gridDescriptor = new SmoothPanelGridDescriptor( 300, 50, 240 );
			smoothPanelConfig = new SmoothPanelConfig()
			{
				GridDescriptor = gridDescriptor,
				VerticalLineScrollValue = 16,
				VerticalWheelScrollValue = 44
			};

			dateTextBlocks = new List<TextBlock>();
			// An empty list shows the no-user panel and leaves lvItems without an ItemsSource
			// until real data arrives.
			setListViewItems( new List<UserAvailabilityDataContext>() );

			Loaded += onAvailabilityControlLoaded;
			gridDescriptor.VisibleColumnRangeChanged += onVisibleColumnRangeChanged;
		}

		/// <summary>
		/// Call this to init and resets the calendar to its initial state asynchronously.
		/// </summary>
		public async void InitAsync( CalendarInitParams calendarParams )
		{
			// Assigned before the await so that a later call overwrites it, which makes this
			// call's continuation return at the check below.
			lastCalendarParams = calendarParams;

			isBusy = true;
			OnBusy?.Invoke();
			updateCalendarStatus( isBusy, false );

			// Disabled so the refresh link cannot start another load mid-request; a superseded
			// request leaves re-enabling to the request that replaced it.
			lnkRefresh.IsEnabled = false;

			CalendarDataResult dataResult = await lastCalendarParams.DataProvider.PrepareCalendarDataAsync( lastCalendarParams.ScheduleStartOffset, lastCalendarParams.CalendarSize, calendarSettings );
			if( lastCalendarParams != calendarParams )
			{
				return; //Overridden by another request.
			}

			// All UI and field updates after the await run through the control's Dispatcher.
			Bridarix.Utils.InvokeHelper.SyncInvokeWPF( Dispatcher, () =>
			{
				isBusy = false;
				if( dataResult.ErrorHappened )
				{
					// On error availabilityList keeps its previous value and the error panel is
					// shown.
					updateCalendarStatus( isBusy, true );
					Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException( dataResult.Exception, true );
				}
				else
				{
					availabilityList = dataResult.Availabilities;

					if( calendarParams.FreeBrowsingMode )
					{
						calendarSettings.SetFreeBrowsingSettings( calendarParams.DataProvider.StartDate );
					}
					else
					{
						// Connected mode requires Deadline and Role; .Value throws if either is
						// null.
						calendarSettings.SetConnectedModeSettings( calendarParams.DataProvider.StartDate, calendarParams.DataProvider.ConvertDate( calendarParams.Deadline.Value ), calendarParams.Role.Value );
					}

					// Settings are applied first, because updateGridDecorations reads StartDate
					// and DeadlineDayIndex from calendarSettings.
					setCalendarSize( calendarParams.CalendarSize );
					FilterUsers();

					OnDataReady?.Invoke();
					updateCalendarStatus( isBusy, false );
					updateGridDecorations();
				}

				lnkRefresh.IsEnabled = true;
			} );
		}

		/// <summary>
		/// Updates the calendar (and freezes saved settings to this new state automatically).
		/// </summary>
		public void UpdateCalendar( AvailabilityCalendarUpdateParams updateParams )
		{
			// When RefreshTasks is set, the in-place filter and deadline updates below are
			// skipped, since the reload rebuilds them from lastCalendarParams.
			bool refreshRequired = updateParams.RefreshTasks;

			if( updateParams.VisibleUserGuids != null )
			{
				lastCalendarParams.VisibleUsers = updateParams.VisibleUserGuids;
				if( !updateParams.RefreshTasks )
				{
					FilterUsers();
				}
			}

			if( updateParams.Deadline != null && updateParams.Role != null )
			{
				lastCalendarParams.Role = updateParams.Role;
				lastCalendarParams.Deadline = updateParams.Deadline;

				if( !updateParams.RefreshTasks )
				{
					// Rows are notified and the deadline line moved only if the settings report an
					// actual change.
					if( calendarSettings.UpdateRoleAndDeadline( updateParams.Deadline.Value, updateParams.Role.Value ) )
					{
						availabilityList.ForEach( a => a.InvokeDeadlineAndRoleChange() );
						updateDeadlineLine();
					}
				}
			}

			if( updateParams.LastCalendarDay != null )
			{
				// The +1 counts both the start and the last day, so a day difference of 2 gives a
				// 3-day calendar.
				int newCalendarDays = CalendarUtils.GetDaysBetweenDates( calendarSettings.StartDate, updateParams.LastCalendarDay.Value ) + 1;
				if( lastCalendarParams.CalendarSize != newCalendarDays )
				{
					lastCalendarParams.CalendarSize = newCalendarDays;
					refreshRequired = true;
				}
			}

			if( refreshRequired )
			{
				// The clone is a new reference, so any InitAsync still awaiting the old parameters
				// discards its result.
				InitAsync( lastCalendarParams.Clone() );
			}
		}

		public void SetFilterViewModel( FilterControlViewModel filterViewModel )
		{
			this.filterViewModel = filterViewModel;
		}

		/// <summary>
		/// Filter users by current filter settings and updates event fields.
		/// </summary>
		public void FilterUsers()
		{
			// In free browsing mode filterViewModel must already be set, otherwise this throws.
			Func<UserAvailabilityDataContext, bool> freeBrowsingFilter = calendarSettings.IsFreeBrowsing ? filterViewModel.GetUserFilter() : null;
			List<Func<UserAvailabilityDataContext, bool>> filters = new List<Func<UserAvailabilityDataContext, bool>>();
			if( freeBrowsingFilter != null )
			{
				filters.Add( freeBrowsingFilter );
			}
			if( lastCalendarParams.VisibleUsers != null )
			{
				filters.Add( u => lastCalendarParams.VisibleUsers.Contains( u.UserGuid ) );
			}
			// TrueForAll on an empty list returns true, so with no filters every user passes.
			Func<UserAvailabilityDataContext, bool> filter = u => filters.TrueForAll( f => f( u ) );
			// Deferred query; it is evaluated by the foreach below.
			var filteredAvailabilities = availabilityList.Where( filter );

			nonInternalVendorsOmitted = false;
			List<UserAvailabilityDataContext> tasksToCalculate = new List<UserAvailabilityDataContext>();
			HashSet<Guid> filteredUserGuids = new HashSet<Guid>();
			foreach( UserAvailabilityDataContext item in filteredAvailabilities )
			{
				// Only internal vendors become rows; others just raise the omitted flag, yet their
				// GUIDs still count in filteredUserGuids.
				if( item.IsInternalVendor )
				{
					item.AttachToUI( gridDescriptor.VisibleColumnRange, false );
					tasksToCalculate.Add( item );
				}
				else
				{
					nonInternalVendorsOmitted = true;
				}

				filteredUserGuids.Add( item.UserGuid );
			}

			// SetEquals ignores order, so reordering alone raises no event.
			if ( filteredUserGuids.SetEquals( this.filteredUserGuids ) == false )
			{
				this.filteredUserGuids = filteredUserGuids;
				OnFilteredUsersChanged?.Invoke();
			}

			// An empty result shows the no-user panel instead of replacing the list.
			setListViewItems( tasksToCalculate );
		}

		/// <summary>
		/// This function can be use to determine, if after filtering users there are any omitted users.
		/// </summary>
		public bool AreThereOmittedUsers( )
		{
			// Connected mode: true if any requested visible GUID has no internal vendor entry in
			// the full list, e.g. VisibleUsers {A, B} with only A internal gives true.
			// VisibleUsers must not be null here.
			if( calendarSettings.IsFreeBrowsing == false )
			{
				IEnumerable<Guid> availabilityListGuids = availabilityList.Where( a => a.IsInternalVendor ).Select( a => a.UserGuid );
				return lastCalendarParams.VisibleUsers.Any( g => availabilityListGuids.Contains( g ) == false );
			}
			else
			{
				return nonInternalVendorsOmitted;
			}
		}

		/// <summary>
		/// Simulates tasks and displays them again, this function can be used to troubleshoot simulation features or to demonstrate if it changes.
		/// </summary>
		public void RescheduleTasks( int scheduleStartOffset )
		{
			// Stored so a later reload uses the same offset.
			lastCalendarParams.ScheduleStartOffset = scheduleStartOffset;

			if( availabilityList != null ) //Just to deal with the demo app only.
			{
				availabilityList.ForEach( a => a.RescheduleTasks( scheduleStartOffset ) );
			}
		}

		private void onVisibleColumnRangeChanged( )
		{
			if( availabilityList != null ) //Just to deal with the demo app only.
			{
				// Reattaches every loaded row, not only the filtered ones.
				availabilityList.ForEach( a => a.AttachToUI( gridDescriptor.VisibleColumnRange, true ) );
				updateGridDecorations();
			}
		}

		/// <summary>
		/// While busy, the error panel is left as it was; it is shown or hidden only once loading
		/// ends.
		/// </summary>
		private void updateCalendarStatus( bool isBusy, bool errorHappened )
		{
			if( isBusy )
			{
				brdLoading.Visibility = Visibility.Visible;
				brdNoUser.Visibility = Visibility.Collapsed;
			}
			else
			{
				brdLoading.Visibility = Visibility.Collapsed;
				brdError.Visibility = errorHappened ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		private void setCalendarSize( int size )
		{
			availabilityList.ForEach( u => u.AdjustCapacityForCalendarSize( size ) );
			gridDescriptor.SetCalendarSize( size );
		}

		private void updateGridDecorations()
		{
			updateHeader();
			updateWeekends();
			updateDeadlineLine();
		}

		/// <summary>
		/// Keeps headerGrid and gridOverlayContainer at one column per visible day, reusing text
		/// blocks, so the overlays line up with the header.
		/// </summary>
		private void updateHeader()
		{
			while( gridDescriptor.VisibleColumnRange.Length > headerGrid.ColumnDefinitions.Count )
			{
				headerGrid.ColumnDefinitions.Add( new ColumnDefinition() { Width = new GridLength( gridDescriptor.FullColumnSize, GridUnitType.Pixel ) } );
				gridOverlayContainer.ColumnDefinitions.Add( new ColumnDefinition() { Width = new GridLength( gridDescriptor.FullColumnSize, GridUnitType.Pixel ) } );
				TextBlock columnTextBlock = new TextBlock() { Margin = new Thickness( 1, 1, 0, 0 ), TextAlignment = TextAlignment.Center };
				dateTextBlocks.Add( columnTextBlock );
				headerGrid.Children.Add( columnTextBlock );
			}

			while( gridDescriptor.VisibleColumnRange.Length < headerGrid.ColumnDefinitions.Count )
			{
				TextBlock lastColumnTextBlock = dateTextBlocks.Last();
				dateTextBlocks.Remove( lastColumnTextBlock );
				headerGrid.Children.Remove( lastColumnTextBlock );
				headerGrid.ColumnDefinitions.RemoveAt( headerGrid.ColumnDefinitions.Count - 1 );
				gridOverlayContainer.ColumnDefinitions.RemoveAt( gridOverlayContainer.ColumnDefinitions.Count - 1 );
			}

			// Header column i shows the day at offset VisibleColumnRange.Start + i.
			for( int i = 0; i < gridDescriptor.VisibleColumnRange.Length; i++ )
			{
				Grid.SetColumn( dateTextBlocks[ i ], i );
				updateHeaderDayTextBlock( dateTextBlocks[ i ], gridDescriptor.VisibleColumnRange.Start + i );
			}
		}

		private void updateWeekends()
		{
			// A Saturday with a following visible column gets span 2 and the Sunday is skipped,
			// e.g. Saturday at i=3 of 7 gives {3:2}. A Saturday in the last column, or a Sunday
			// whose Saturday is off-screen, gets span 1.
			Dictionary<int, int> dict = new Dictionary<int, int>(); //key: column, value: columnspan

			for( int i = 0; i < gridDescriptor.VisibleColumnRange.Length; i++ )
			{
				int realDayOffset = gridDescriptor.VisibleColumnRange.Start + i;
				DateTime currentDay = calendarSettings.StartDate.AddDays( realDayOffset );
				if( currentDay.DayOfWeek == DayOfWeek.Saturday && i < gridDescriptor.VisibleColumnRange.Length - 1 )
				{
					dict.Add( i, 2 );
					i++;
				}
				else if( currentDay.DayOfWeek == DayOfWeek.Saturday )
				{
					dict.Add( i, 1 );
				}
				else if( currentDay.DayOfWeek == DayOfWeek.Sunday )
				{
					dict.Add( i, 1 );
				}
			}

			// Resizes the border pool to one border per weekend block.
			while( dict.Count > brdWeekends.Count )
			{
				Border brdWeekend = new Border() { Background = weekendColor, IsHitTestVisible = false };
				brdWeekends.Add( brdWeekend );
				gridOverlayContainer.Children.Add( brdWeekend );
			}
			while( dict.Count < brdWeekends.Count )
			{
				Border lastWeekendBorder = brdWeekends.Last();
				brdWeekends.Remove( lastWeekendBorder );
				gridOverlayContainer.Children.Remove( lastWeekendBorder );
			}

			int count = 0;
			foreach( KeyValuePair<int, int> kvp in dict )
			{
				Grid.SetColumn( brdWeekends[ count ], kvp.Key );
				Grid.SetColumnSpan( brdWeekends[ count ], kvp.Value );
				count++;
			}

			// The today border appears only while day offset 0, the day drawn in todayColor, sits
			// in overlay column 0, that is, while scrolled fully left.
			if( gridDescriptor.VisibleColumnRange.Start != 0 && gridOverlayContainer.Children.Contains( todayBorder ) )
			{
				gridOverlayContainer.Children.Remove( todayBorder );
			}
			else if( gridDescriptor.VisibleColumnRange.Start == 0 && gridOverlayContainer.Children.Contains( todayBorder ) == false )
			{
				gridOverlayContainer.Children.Add( todayBorder );
			}
			Grid.SetColumn( todayBorder, 0 );
		}

		private void updateDeadlineLine()
		{
			// Drawn only in connected mode with a deadline inside the visible range. The column is
			// relative to the view: DeadlineDayIndex 10 with Start 7 gives column 3, and the
			// right-aligned 3-pixel border marks that day's right edge.
			if( calendarSettings.IsFreeBrowsing == false && calendarSettings.DeadlineDayIndex != null
				&& gridDescriptor.VisibleColumnRange.ContainsColumn( calendarSettings.DeadlineDayIndex.Value ) )
			{
				if( gridOverlayContainer.Children.Contains( deadlineBorder ) == false )
				{
					gridOverlayContainer.Children.Add( deadlineBorder );
				}
				Grid.SetColumn( deadlineBorder, calendarSettings.DeadlineDayIndex.Value - gridDescriptor.VisibleColumnRange.Start );
			}
			else
			{
				gridOverlayContainer.Children.Remove( deadlineBorder );
			}
		}

		private void updateHeaderDayTextBlock( TextBlock textBlock, int dayOffset )
		{
			DateTime day = calendarSettings.StartDate.AddDays( dayOffset );

			textBlock.Inlines.Clear();
			// Day and month names follow the application resource culture rather than the thread
			// culture.
			textBlock.Inlines.Add( new Run( day.ToString( "ddd", RentaZoResourceManager.Instance.ResCulture ) ) { FontWeight = FontWeights.Bold } );
			textBlock.Inlines.Add( "\n" );
			textBlock.Inlines.Add( new Run( day.ToString( "MMM dd", RentaZoResourceManager.Instance.ResCulture ) ) { FontSize = 11 } );
			textBlock.Background = day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday
				? weekendColor
				: Brushes.Transparent;
			textBlock.Padding = new Thickness( 0, 3, 0, 3 );
			textBlock.Margin = new Thickness( 0 );
			// Day offset 0 takes todayColor even if it is a weekend.
			if( dayOffset == 0 )
			{
				textBlock.Background = todayColor;
			}
		}

		private void onAvailabilityControlLoaded( object sender, RoutedEventArgs e )
		{
			// The template part exists only once the template is applied, which is why this runs
			// on Loaded.
			var scrollViewer = (ScrollViewer)lvItems.Template.FindName( "scrollViewer", lvItems );
			// Header and overlay widths follow the list's viewport width through
			// headerWidthConverter, so they shrink when a vertical scrollbar appears.
			headerGrid.SetBinding( WidthProperty, new Binding()
			{
				Source = scrollViewer,
				Path = new PropertyPath( "ViewportWidth" ),
				Converter = headerWidthConverter
			} );
			gridOverlayContainer.SetBinding( WidthProperty, new Binding()
			{
				Source = scrollViewer,
				Path = new PropertyPath( "ViewportWidth" ),
				Converter = headerWidthConverter
			} );
		}

		private void setListViewItems( IEnumerable<UserAvailabilityDataContext> items )
		{
			if( items.Any() )
			{
				brdNoUser.Visibility = Visibility.Collapsed;
				availabilitiesFiltered = new ObservableCollection<UserAvailabilityDataContext>(items);
				lvItems.ItemsSource = availabilitiesFiltered;
			}
			else
			{
				brdNoUser.Visibility = Visibility.Visible;
			}
		}

		private void invalidate( )
		{
			DependencyObject obj = VisualTreeHelper.GetChild( lvItems, 0 );
			ScrollViewer scroll = (ScrollViewer)obj;
			scroll.InvalidateMeasure();
		}

		private void onRefreshClicked( object sender, RoutedEventArgs e )
		{
			// Clears the provider's cache so the reload fetches again, then restarts loading with
			// a cloned request as UpdateCalendar does.
			lastCalendarParams.DataProvider.ClearCachedData( false );
			InitAsync( lastCalendarParams.Clone() );
		}

	}

	/// <summary>
	/// Parameters of the calendar.
	/// </summary>
	public class CalendarInitParams
	{
		private int calendarSize;
		public CalendarDataProvider DataProvider { get; set; }
		public bool FreeBrowsingMode { get; set; }
		public DateTime? Deadline { get; set; }
		public ushort? Role { get; set; }
		public int ScheduleStartOffset { get; set; }

		public int CalendarSize
		{
			get => calendarSize;
			// Every assignment, including the one in Clone, passes through
			// CalendarUtils.ValidateCalendarSize, so the stored value can differ from the one
			// assigned.
			set => calendarSize = CalendarUtils.ValidateCalendarSize( value );
		}
		public List<Guid> VisibleUsers { get; set; }
		/// <summary>
		/// Returns an unparented but otherwise identical clone of this.
		/// </summary>
		public CalendarInitParams Clone( )
		{
			// A shallow copy: DataProvider and the VisibleUsers list are shared with the original,
			// and only the new object's reference differs.
			return new CalendarInitParams
			{
				CalendarSize = this.CalendarSize,
				DataProvider = this.DataProvider,
				Deadline = this.Deadline,
				FreeBrowsingMode = this.FreeBrowsingMode,
				Role = this.Role,
				ScheduleStartOffset = ScheduleStartOffset,
				VisibleUsers = VisibleUsers
			};
		}
	}
}
