/*
 * Drives a WPF table in which each row is a target language with a translator, two reviewers and
 * their prices. Mouse handlers on the language names, the role headers and the person cells set
 * selection and hover flags on the row view models. Rows are matched by language code, by role
 * column or by user id, and holding Ctrl keeps earlier selections. Clicking a price cell opens a
 * pricing strategy dialog whose result replaces the person in the row and is recorded in the view
 * model and the document. When the warning icon was clicked instead, it opens an external page or
 * the server's user management page.
 */
using RentaZo.Controls;
using RentaZo.Controls.LanguageTerminal;
using RentaZo.Controls.WPF.Common;
using RentaZo.MTInterfaces;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using RentaZo.Controls.WPF;
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using RentaZo.Application;
using RentaZo.ActivatorGUI;
using RentaZo.Networking.Client;
using RentaZo.Project.Dialogs.LanguageTerminal.Finances;
using RentaZo.Networking.Common;
using RentaZo.Controls.LanguageTerminal.Preferences;
using System.Diagnostics;
using System.Windows.Threading;

namespace RentaZo.Project.ServerProject.Finances.PeopleAndPrices
{
	/// <summary>
	/// Interaction logic for PeopleAndPricesView.xaml
	/// </summary>
	public partial class PeopleAndPricesView : UserControl
	{
		#region Public dependency properties

		/// <summary>
		/// Reads the flag from any element and casts it to bool, so the element must hold a bool
		/// under this property.
		/// </summary>
		[AttachedPropertyBrowsableForType(typeof(DependencyObject))]
		public static bool GetIsOverlayVisible(DependencyObject element)
		{
			return (bool)element.GetValue(IsOverlayVisibleProperty);
		}

		/// <summary>
		/// Convert.ToBoolean accepts "true" or "false" in any letter case and turns null into
		/// false. Any other text throws FormatException.
		/// </summary>
		public static void SetIsOverlayVisible(DependencyObject element, string value)
		{
			element.SetValue(IsOverlayVisibleProperty, Convert.ToBoolean(value));
		}

		public bool IsOverlayVisible
		{
			get { return (bool)GetValue(IsOverlayVisibleProperty); }
			set { SetValue(IsOverlayVisibleProperty, value); }
		}

		/// <summary>
		/// Defaults to false, so the overlay stays hidden until something sets it.
		/// </summary>
		public static readonly DependencyProperty IsOverlayVisibleProperty =	DependencyProperty.Register("IsOverlayVisible", typeof(bool), typeof(PeopleAndPricesView), new PropertyMetadata(false));


		[AttachedPropertyBrowsableForType(typeof(DependencyObject))]
		public static bool GetIsHoverVisible(DependencyObject element)
		{
			return (bool)element.GetValue(IsHoverVisibleProperty);
		}

		public static void SetIsHoverVisible(DependencyObject element, string value)
		{
			element.SetValue(IsHoverVisibleProperty, Convert.ToBoolean(value));
		}

		public bool IsHoverVisible
		{
			get { return (bool)GetValue(IsHoverVisibleProperty); }
			set { SetValue(IsHoverVisibleProperty, value); }
		}

		public static readonly DependencyProperty IsHoverVisibleProperty = DependencyProperty.Register("IsHoverVisible", typeof(bool), typeof(PeopleAndPricesView), new PropertyMetadata(false));


		[AttachedPropertyBrowsableForType(typeof(DependencyObject))]
		public static string GetRole(DependencyObject element)
		{
			return (string)element.GetValue(RoleProperty);
		}

		public static void SetRole(DependencyObject element, string value)
		{
			element.SetValue(RoleProperty, value);
		}

		public string Role
		{
			get { return (string)GetValue(RoleProperty); }
			set { SetValue(RoleProperty, value); }
		}

		/// <summary>
		/// Defaults to null, so elements have no role until one is assigned.
		/// </summary>
		public static readonly DependencyProperty RoleProperty = DependencyProperty.Register("Role", typeof(string), typeof(PeopleAndPricesView), new PropertyMetadata(null));


		#endregion // Public dependency properties
		#region Instance members

		/// <summary>
		/// May stay null. showPricingStrategy marks the document changed only when this is set.
		/// </summary>
		public ServerProjectDocument SPDocument { get; set; }

		/// <summary>
		/// Null whenever DataContext is not a PeopleAndPricesViewModel. displayPricing and
		/// showPricingStrategy use it without checking, so the view must be bound before a price
		/// cell is clicked.
		/// </summary>
		internal PeopleAndPricesViewModel ViewModel => DataContext as PeopleAndPricesViewModel;


		public PeopleAndPricesView()
		{
			InitializeComponent();
			// Runs after InitializeComponent so that the named elements exist when their texts are
			// localized.
			ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			// Scroll synchronization waits for Loaded because the list's template, and so its
			// ScrollViewer, is not built in the constructor.
			Loaded += onLoaded;
		}

		#endregion // Instance members
		#region Event handlers

		private void contentLanguage_MouseButtonUp(object sender, HierarchicalListViewMouseButtonEventArgs e)
		{
			// Ctrl must be the only modifier pressed; Ctrl+Shift does not count as multiselect.
			bool multiselect = Keyboard.Modifiers == ModifierKeys.Control;

			var list = sender as HierarchicalListView;
			if (list == null)
			{
				return;
			}

			var sourceItemData = e.ListViewItemDataContext as PeopleAndPricesItemViewModel;
			if (sourceItemData == null)
			{
				return;
			}

			var vm = DataContext as PeopleAndPricesViewModel;
			if (vm == null)
			{
				return;
			}

			// Selects every role cell that has a person in every row with the clicked language
			// code. Example: clicking "de" selects the filled cells of every "de" row. Without
			// Ctrl the cells of other rows are deselected; with Ctrl their earlier selection is
			// kept.
			foreach (PeopleAndPricesItemViewModel item in vm.suspendableObservableCollection)
			{
				// Row selection is cleared on every row, so a language click only ever selects
				// role cells.
				item.IsSelected = false;
				item.IsReview1Selected = item.Language.LangCode == sourceItemData.Language.LangCode && item.Reviewer1 != null || multiselect && item.IsReview1Selected;
				item.IsReview2Selected = item.Language.LangCode == sourceItemData.Language.LangCode && item.Reviewer2 != null || multiselect && item.IsReview2Selected;
				item.IsTranslationSelected = item.Language.LangCode == sourceItemData.Language.LangCode && item.Translator != null || multiselect && item.IsTranslationSelected;
			}
		}

		/// <summary>
		/// Does nothing; language hover is handled through hoverLanguage by the name column
		/// handlers.
		/// </summary>
		private void contentLanguage_MouseEnter(object sender, MouseEventArgs e)
		{
		}

		private void contentLanguage_MouseLeave(object sender, MouseEventArgs e)
		{
		}

		private void colReviewer1User_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			bool multiselect = Keyboard.Modifiers == ModifierKeys.Control;
			// An empty Reviewer1 cell yields Guid.Empty, so selectUser then matches only people
			// whose user id is Guid.Empty.
			selectUser(sender, e, (vm) => vm.Reviewer1 == null ? Guid.Empty : vm.Reviewer1.UserId, multiselect);
		}

		private void colReviewer1Price_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// The role picks which person in the clicked row is priced.
			displayPricing(sender, e, PersonAndPriceRawDataItem.Roles.Reviewer1);
		}

		private void colReviewer1User_MouseEnter(object sender, MouseEventArgs e)
		{
			// The same user-id lookup as selection, so one user is highlighted wherever they
			// appear.
			hoverUser(sender, e, vm => vm.Reviewer1 == null ? Guid.Empty : vm.Reviewer1.UserId, true);
		}

		private void colReviewer1User_MouseLeave(object sender, MouseEventArgs e)
		{
			hoverUser(sender, e, vm => vm.Reviewer1 == null ? Guid.Empty : vm.Reviewer1.UserId, false);
		}

		private void colReviewer2User_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			bool multiselect = Keyboard.Modifiers == ModifierKeys.Control;
			selectUser(sender, e, (vm) => vm.Reviewer2 == null ? Guid.Empty : vm.Reviewer2.UserId, multiselect);
		}

		private void colReviewer2Price_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			displayPricing(sender, e, PersonAndPriceRawDataItem.Roles.Reviewer2);
		}

		private void colReviewer2User_MouseEnter(object sender, MouseEventArgs e)
		{
			hoverUser(sender, e, vm => vm.Reviewer2 == null ? Guid.Empty : vm.Reviewer2.UserId, true);
		}

		private void colReviewer2User_MouseLeave(object sender, MouseEventArgs e)
		{
			hoverUser(sender, e, vm => vm.Reviewer2 == null ? Guid.Empty : vm.Reviewer2.UserId, false);
		}

		private void colTranslatorUser_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			bool multiselect = Keyboard.Modifiers == ModifierKeys.Control;
			selectUser(sender, e, (vm) => vm.Translator == null ? Guid.Empty : vm.Translator.UserId, multiselect);
		}

		private void colTranslatorUser_MouseEnter(object sender, MouseEventArgs e)
		{
			hoverUser(sender, e, (vm) => vm.Translator == null ? Guid.Empty : vm.Translator.UserId, true);
		}

		private void colTranslatorUser_MouseLeave(object sender, MouseEventArgs e)
		{
			hoverUser(sender, e, vm => vm.Translator == null ? Guid.Empty : vm.Translator.UserId, false);
		}

		private void colTranslatorPrice_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			displayPricing(sender, e, PersonAndPriceRawDataItem.Roles.Translator);
		}

		private void headerReviewer1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			bool multiselect = Keyboard.Modifiers == ModifierKeys.Control;
			// Selects the Reviewer1 column on every row, including rows with no reviewer. Without
			// Ctrl the other two columns are deselected first.
			selectRole(e, vm =>
			{
				if (!multiselect) vm.IsReview2Selected = vm.IsTranslationSelected = false;
				vm.IsReview1Selected = true;
			});
		}

		private void headerReviewer1_MouseEnter(object sender, MouseEventArgs e)
		{
			// A hover highlight appears only on rows where the column is not already selected.
			hoverRole(e, vm => vm.IsReview1Hover = !vm.IsReview1Selected);
		}

		private void headerReviewer1_MouseLeave(object sender, MouseEventArgs e)
		{
			hoverRole(e, vm => vm.IsReview1Hover = false);
		}

		private void headerReviewer2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			bool multiselect = Keyboard.Modifiers == ModifierKeys.Control;
			selectRole(e, vm =>
			{
				if (!multiselect) vm.IsReview1Selected = vm.IsTranslationSelected = false;
				vm.IsReview2Selected = true;
			});
		}

		private void headerReviewer2_MouseEnter(object sender, MouseEventArgs e)
		{
			hoverRole(e, vm => vm.IsReview2Hover = !vm.IsReview2Selected);
		}

		private void headerReviewer2_MouseLeave(object sender, MouseEventArgs e)
		{
			hoverRole(e, vm => vm.IsReview2Hover = false);
		}

		private void headerTranslator_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			bool multiselect = Keyboard.Modifiers == ModifierKeys.Control;
			selectRole(e, vm =>
			{
				if (!multiselect) vm.IsReview1Selected = vm.IsReview2Selected = false;
				vm.IsTranslationSelected = true;
			});
		}

		private void headerTranslator_MouseEnter(object sender, MouseEventArgs e)
		{
			hoverRole(e, vm => vm.IsTranslatorHover = !vm.IsTranslationSelected);
		}

		private void headerTranslator_MouseLeave(object sender, MouseEventArgs e)
		{
			hoverRole(e, vm => vm.IsTranslatorHover = false);
		}

		private void onLoaded(object sender, RoutedEventArgs e)
		{
			synchronizeScrollViewers();
			// Unsubscribing keeps the scroll setup from running again when the control is reloaded
			// into the visual tree.
			Loaded -= onLoaded;
		}

		private void TextBoxKeywords_GotFocus(object sender, RoutedEventArgs e)
		{
			var textBox = sender as TextBox;
			if (textBox == null || textBox.IsReadOnly)
			{
				return;
			}

			// Putting the caret at the end means typing after focus appends to the existing
			// keywords. Read-only boxes are left alone.
			textBox.CaretIndex = textBox.Text.Length;
		}
		#endregion // Event handlers
		#region Implementation

		private void displayPricing(object sender, MouseButtonEventArgs e, PersonAndPriceRawDataItem.Roles role)
		{
			bool alertClicked = false;
			// Stops at the first FrameworkElement the hit test reports and records whether it is
			// the warning icon. Hits on other visuals are skipped.
			HitTestResultCallback callBack = new HitTestResultCallback(r => {
				var element = r.VisualHit as FrameworkElement;
				if (element != null)
				{
					if (element.Name == "imgWarning")
					{
						alertClicked = true;
					}   
					return HitTestResultBehavior.Stop;
				}
				return HitTestResultBehavior.Continue;
			});

			// Runs synchronously, so alertClicked is final before the decision below. The point is
			// taken relative to the clicked cell.
			VisualTreeHelper.HitTest(sender as ContentControl, null, callBack, new PointHitTestParameters(e.GetPosition(sender as IInputElement)));

			var container = sender as ContentControl;
			if (container == null)
			{
				return;
			}

			var itemViewModel = container.DataContext as PeopleAndPricesItemViewModel;
			if (itemViewModel == null)
			{
				return;
			}

			// Starts with the translator; the two reviewer roles replace it below.
			var personViewModel = itemViewModel.Translator;

			if (role == PersonAndPriceRawDataItem.Roles.Reviewer1)
			{
				personViewModel = itemViewModel.Reviewer1;
			}
			else if (role == PersonAndPriceRawDataItem.Roles.Reviewer2)
			{
				personViewModel = itemViewModel.Reviewer2;
			}

			if (personViewModel != null)
			{
				// For a LanguageTerminal price the dialog always opens, and for NoPrice it opens
				// unless the warning icon was clicked. NoPrice with the icon opens a web page;
				// NoLTPair with the icon opens user management when a server URL exists. Every
				// other combination does nothing.
				if (personViewModel.PriceAvailability == PriceAvailabilities.LanguageTerminal || (personViewModel.PriceAvailability == PriceAvailabilities.NoPrice && !alertClicked))
				{					
					var updatedPersonViewModel = showPricingStrategy(personViewModel, role, itemViewModel.Language.LangCode);
					if (updatedPersonViewModel != null)
					{
						if (role == PersonAndPriceRawDataItem.Roles.Translator)
						{
							itemViewModel.Translator = updatedPersonViewModel;
						}
						else if (role == PersonAndPriceRawDataItem.Roles.Reviewer1)
						{
							itemViewModel.Reviewer1 = updatedPersonViewModel;
						}
						else if (role == PersonAndPriceRawDataItem.Roles.Reviewer2)
						{
							itemViewModel.Reviewer2 = updatedPersonViewModel;
						}

						// Runs only after a person was replaced, so issues are recomputed from the
						// new pricing.
						ViewModel.RefreshIssues();
					}
				}
				else if (alertClicked && personViewModel.PriceAvailability == PriceAvailabilities.NoPrice)
				{
					Process.Start("http://app.pricing-portal.example/account/prices/add");
				}
				else if (alertClicked && personViewModel.PriceAvailability == PriceAvailabilities.NoLTPair && ! string.IsNullOrEmpty(ViewModel.ServerUrl))
				{
					RentaZoApp.Instance.SelectServerAdministratorAndSelectPage(ViewModel.ServerUrl, "UserManagement");
				}
			}

			// The row is deselected and the event handled even when the cell is empty, so a price
			// click never selects the row.
			itemViewModel.IsSelected = false;
			e.Handled = true;
		}

		/// <summary>
		/// Returns a new person view model built from the dialog's choice, or null when the dialog
		/// was not confirmed.
		/// </summary>
		private PersonAndPriceViewModel showPricingStrategy(PersonAndPriceViewModel personViewModel, PersonAndPriceRawDataItem.Roles role, string targetLanguage)
		{
			// Roles map to activities: Translator to Translator, Reviewer1 to Reviewer1, Reviewer2 to
			// Reviewer2. Any other role throws before a window is created.
			var projectActivity = UC3ProjectActivities.Translator;
			switch(role)
			{
				case PersonAndPriceRawDataItem.Roles.Translator:
					projectActivity = UC3ProjectActivities.Translator;
					break;
				case PersonAndPriceRawDataItem.Roles.Reviewer1:
					projectActivity = UC3ProjectActivities.Reviewer1;
					break;
				case PersonAndPriceRawDataItem.Roles.Reviewer2:
					projectActivity = UC3ProjectActivities.Reviewer2;
					break;
				default:
					throw new ArgumentOutOfRangeException("role");
			}

			// Reads VendorLTId.Value, so the person must have a vendor id or
			// InvalidOperationException is thrown.
			var net = new SPPricingStrategyWindow(ViewModel.ServerUrl,
				projectActivity,
				personViewModel.VendorLTId.Value,
				personViewModel.VendorLTType,
				new PricingStrategyLanguagePair(ViewModel.SourceLanguageCode, targetLanguage),
				ViewModel.Keywords,
				personViewModel.Username,
				ViewModel.DefaultCurrency,
				ViewModel.PricingStrategiesTestData);

			// Owning the dialog by the thread's parent form keeps it modal over the hosting
			// window.
			var wih = new System.Windows.Interop.WindowInteropHelper(net)
			{
				Owner = ThreadParentFormHelper.CurrentThreadsParentForm.Handle
			};

			// Preselects the person's current strategy only when one exists.
			if (personViewModel.PricingStrategy != null)
			{
				net.SetPricingStrategyId(personViewModel.PricingStrategy.StrategyId);
			}

			// Passes null when the person has no flat fee.
			net.SetFlatFee(personViewModel.IsFlatFee ? new FlatFee(personViewModel.FlatFeeAmount, personViewModel.FlatFeeCurrency) : null);

			// While the dialog is open the shutdown mode is OnExplicitShutdown, so closing this
			// window cannot end the application. The earlier mode is restored afterwards, and both
			// changes run through the application's dispatcher.
			ShutdownMode oldShutdownMode = ShutdownMode.OnMainWindowClose;
			System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
			{
				oldShutdownMode = System.Windows.Application.Current.ShutdownMode;
				System.Windows.Application.Current.ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;
			}));

			var show = net.ShowDialog();

			System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
			{
				System.Windows.Application.Current.ShutdownMode = oldShutdownMode;
			}));

			// ShowDialog returns a nullable bool; false and null both lead to returning null with
			// nothing changed.
			if (show == true)
			{
				// A flat-fee offer wins over a strategy: the new person gets a null
				// PricingStrategy and the offer's price and currency.
				bool isFlatFee = net.SelectedFlatFeeOffer != null;
				if (isFlatFee)
				{
					LanguageTerminalPreferencesHelper.RefreshLocalCurrencyLastUsedTime(net.SelectedFlatFeeOffer.Currency);
				}

				// The new person keeps the identity fields of the old one but is marked
				// LanguageTerminal, so the next click on this cell opens the dialog again.
				var updatedPersonViewModel = new PersonAndPriceViewModel
				{
					PeopleAndPricesId = personViewModel.PeopleAndPricesId,
					VendorLTId = personViewModel.VendorLTId,
					VendorLTType = personViewModel.VendorLTType,
					PriceAvailability = PriceAvailabilities.LanguageTerminal,
					UserId = personViewModel.UserId,
					Username = personViewModel.Username,
					PricingStrategy = isFlatFee ? null : net.SelectedPricingStrategy,
					IsFlatFee = isFlatFee,
					FlatFeeAmount = isFlatFee ? net.SelectedFlatFeeOffer.Price : 0m,
					FlatFeeCurrency = isFlatFee ? net.SelectedFlatFeeOffer.Currency : string.Empty,
				};
				// Keyed by PeopleAndPricesId, so editing the same entry twice keeps only the
				// latest choice.
				ViewModel.ChangedItems[updatedPersonViewModel.PeopleAndPricesId] = updatedPersonViewModel.ToUserWithPrice(targetLanguage, projectActivity);
				if (SPDocument != null)
				{
					SPDocument.SetChangedFlag(ViewModel);
				}

				return updatedPersonViewModel;
			}

			return null;
		}

		private void selectRole(MouseButtonEventArgs e, Action<PeopleAndPricesItemViewModel> select)
		{
			// Ignores events that report no click.
			if (e.ClickCount < 1)
			{
				return;
			}
			PeopleAndPricesViewModel vm = DataContext as PeopleAndPricesViewModel;
			if (vm == null)
			{
				return;
			}

			foreach (PeopleAndPricesItemViewModel item in vm.Items)
			{
				select(item);
			}

			// Runs after the role flags are set, passing null.
			vm.ClearSelectedItems(null);
			e.Handled = true;
		}

		private void hoverRole(MouseEventArgs e, Action<PeopleAndPricesItemViewModel> hover)
		{
			PeopleAndPricesViewModel vm = DataContext as PeopleAndPricesViewModel;
			if (vm == null)
			{
				return;
			}

			foreach (PeopleAndPricesItemViewModel item in vm.Items)
			{
				hover(item);
			}

			e.Handled = true;
		}

		/// <summary>
		/// With isMouseOver true, highlights the unselected, filled role cells of rows sharing the
		/// hovered language; with false, clears all three hover flags on every row.
		/// </summary>
		private void hoverLanguage(object sender, HierarchicalListViewMouseEventArgs e, bool isMouseOver)
		{
			var list = sender as HierarchicalListView;
			if (list == null)
			{
				return;
			}

			var sourceItemData = e.ListViewItemDataContext as PeopleAndPricesItemViewModel;
			if (sourceItemData == null)
			{
				return;
			}

			var vm = DataContext as PeopleAndPricesViewModel;
			if (vm == null)
			{
				return;
			}

			foreach (PeopleAndPricesItemViewModel item in vm.suspendableObservableCollection)
			{
				item.IsReview1Hover = item.Language.LangCode == sourceItemData.Language.LangCode && !item.IsReview1Selected && item.Reviewer1 != null && isMouseOver;
				item.IsReview2Hover = item.Language.LangCode == sourceItemData.Language.LangCode && !item.IsReview2Selected && item.Reviewer2 != null && isMouseOver;
				item.IsTranslatorHover = item.Language.LangCode == sourceItemData.Language.LangCode && !item.IsTranslationSelected && item.Translator != null && isMouseOver;
			}
		}

		private void hoverUser(object sender, MouseEventArgs e, Func<PeopleAndPricesItemViewModel, Guid> getUserId, bool isMouseOver)
		{
			var container = sender as ContentControl;
			if (container == null)
			{
				return;
			}
			PeopleAndPricesItemViewModel sourceItemData = container.DataContext as PeopleAndPricesItemViewModel;
			if (sourceItemData == null)
			{
				return;
			}

			var vm = DataContext as PeopleAndPricesViewModel;
			if (vm == null)
			{
				return;
			}

			// Rows with no person in a role keep that role's hover flag unchanged.
			var originalUserId = getUserId(sourceItemData);

			foreach (PeopleAndPricesItemViewModel item in vm.Items)
			{
				if (item.Reviewer1 != null)
				{
					item.IsReview1Hover = item.Reviewer1.UserId == originalUserId && !item.IsReview1Selected && isMouseOver;
				}
				if (item.Reviewer2 != null)
				{
					item.IsReview2Hover = item.Reviewer2.UserId == originalUserId && !item.IsReview2Selected && isMouseOver;
				}
				if (item.Translator != null)
				{
					item.IsTranslatorHover = item.Translator.UserId == originalUserId && !item.IsTranslationSelected && isMouseOver;
				}
			}

			e.Handled = true;
		}

		private void selectUser(object sender, MouseButtonEventArgs e, Func<PeopleAndPricesItemViewModel, Guid> getUserId, bool multiselect)
		{
			if (e.ClickCount < 1)
			{
				return;
			}
			var container = sender as ContentControl;
			if (container == null)
			{
				return;
			}
			PeopleAndPricesItemViewModel sourceItemData = container.DataContext as PeopleAndPricesItemViewModel;
			if (sourceItemData == null)
			{
				return;
			}

			var vm = DataContext as PeopleAndPricesViewModel;
			if(vm == null)
			{
				return;
			}

			// Example: clicking user A's translator cell selects every cell, in any role and any
			// row, where A is assigned. Without Ctrl every other filled cell is deselected; empty
			// cells keep their flags.
			var originalUserId = getUserId(sourceItemData);

			foreach (PeopleAndPricesItemViewModel item in vm.Items)
			{
				if (item.Reviewer1 != null)
				{
					item.IsReview1Selected = item.Reviewer1.UserId == originalUserId || multiselect && item.IsReview1Selected;
				}
				if (item.Reviewer2 != null)
				{
					item.IsReview2Selected = item.Reviewer2.UserId == originalUserId || multiselect && item.IsReview2Selected;
				}
				if (item.Translator != null)
				{
					item.IsTranslationSelected = item.Translator.UserId == originalUserId || multiselect && item.IsTranslationSelected;
				}
			}

			vm.ClearSelectedItems(null);
			e.Handled = true;
		}

		private void synchronizeScrollViewers()
		{
			// Applying the template first lets FindVisualChild find the list's ScrollViewer; if
			// none is found, nothing is synchronized.
			hlvPeopleAndPrices.ApplyTemplate();
			var mainScrollViewer = hlvPeopleAndPrices.FindVisualChild<ScrollViewer>();
			if (mainScrollViewer == null)
			{
				return;
			}

			// Scroll viewers that share this group name scroll together.
			ScrollSynchronizer.SetScrollGroup(mainScrollViewer, "PapHeaderContentScrollGroup");

			// Bind header last column width to scroll bar visibility
			var headerLastColumnWidthBinding = new Binding(nameof(ScrollViewer.ComputedVerticalScrollBarVisibility))
			{
				Converter = new VisibilityToGridLengthConverter(),
				Mode = BindingMode.OneWay,
				Source = mainScrollViewer
			};
			// The header's last column width follows whether the list shows a vertical scroll bar,
			// converted through VisibilityToGridLengthConverter.
			BindingOperations.SetBinding(headerLastColumn, ColumnDefinition.WidthProperty, headerLastColumnWidthBinding);
		}

		/// <summary>
		/// Hovering a name cell highlights that language's people, and leaving it clears them.
		/// </summary>
		private void hlvPeopleAndPrices_NameColumnMouseEnter(object sender, HierarchicalListViewMouseEventArgs e)
		{
			hoverLanguage(sender, e, true);
		}

		private void hlvPeopleAndPrices_NameColumnMouseLeave(object sender, HierarchicalListViewMouseEventArgs e)
		{
			hoverLanguage(sender, e, false);
		}

		#endregion // Implementation
	}
}
