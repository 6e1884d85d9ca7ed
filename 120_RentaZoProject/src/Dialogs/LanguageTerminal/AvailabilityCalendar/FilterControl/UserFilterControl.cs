using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using RentaZo.Common;

namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar.FilterControl
{
    /// <summary>
    /// (In no part of the first commit; written from its caller, AvailabilityCalendarWindow.) The
    /// calendar's user filter: name, overloaded users only, end date, and the source languages, target
    /// languages and groups of the users shown. Init fills it from the filter data and the calendar's
    /// rows; every change goes to the FilterControlViewModel, which the calendar filters by.
    /// </summary>
    public class UserFilterControl : UserControl
    {
        private FilterControlViewModel viewModel;
        private readonly StackPanel panel;

        public UserFilterControl()
        {
            panel = new StackPanel { Margin = new Thickness(4) };
            Content = new ScrollViewer { Content = panel, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        }

        public void Init(FilterControlViewModel viewModel, FilterControlData filterData, List<UserAvailabilityDataContext> availabilities)
        {
            this.viewModel = viewModel;
            DataContext = viewModel;
            availabilities = availabilities ?? new List<UserAvailabilityDataContext>();

            viewModel.SourceLanguages = createItems(availabilities.Where(a => a.SourceLanguages != null).SelectMany(a => a.SourceLanguages).Distinct().Select(l => new MultiSelectFilterViewModel(l, l, false)));
            viewModel.TargetLanguages = createItems(availabilities.Where(a => a.TargetLanguages != null).SelectMany(a => a.TargetLanguages).Distinct().Select(l => new MultiSelectFilterViewModel(l, l, false)));
            viewModel.Groups = createItems((filterData?.FilterData?.Groups ?? new RentaZo.Networking.Common.ServerProject.AvailabilityCalendar.AvailabilityCalendarGroupExtract[0])
                .Select(g => new MultiSelectFilterViewModel(g.GroupName, g.GroupId.ToString(), false)));

            // The filter data names each user's full name, which the name filter also searches.
            if (filterData?.FilterData?.Users != null)
            {
                foreach (var availability in availabilities)
                {
                    var user = filterData.FilterData.Users.FirstOrDefault(u => u.UserId == availability.UserGuid);
                    if (user != null)
                        availability.FullName = user.FullName;
                }
            }

            panel.Children.Clear();
            var nameBox = new TextBox();
            nameBox.SetBinding(TextBox.TextProperty, new Binding(nameof(FilterControlViewModel.UserNameFilter)) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            panel.Children.Add(new Label { Content = RentaZoResourceManager.Instance.GetString("AvailabilityCalendar.Filter.UserName") });
            panel.Children.Add(nameBox);

            var overloaded = new CheckBox { Content = RentaZoResourceManager.Instance.GetString("AvailabilityCalendar.Filter.OnlyOverloaded"), Margin = new Thickness(0, 4, 0, 4) };
            overloaded.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(FilterControlViewModel.ListOnlyOverloadedUsers)));
            panel.Children.Add(overloaded);

            var endDate = new DatePicker { DisplayDateStart = viewModel.MinEndDate, DisplayDateEnd = viewModel.MaxEndDate };
            endDate.SetBinding(DatePicker.SelectedDateProperty, new Binding(nameof(FilterControlViewModel.EndDate)));
            panel.Children.Add(new Label { Content = RentaZoResourceManager.Instance.GetString("AvailabilityCalendar.Filter.EndDate") });
            panel.Children.Add(endDate);

            addList("AvailabilityCalendar.Filter.SourceLanguages", viewModel.SourceLanguages, keys => viewModel.SelectedSourceLangs = keys);
            addList("AvailabilityCalendar.Filter.TargetLanguages", viewModel.TargetLanguages, keys => viewModel.SelectedTargetLangs = keys);
            addList("AvailabilityCalendar.Filter.Groups", viewModel.Groups, keys => viewModel.SelectedGroups = keys.Select(Guid.Parse).ToList());
        }

        private static List<MultiSelectFilterViewModel> createItems(IEnumerable<MultiSelectFilterViewModel> items)
        {
            var list = new List<MultiSelectFilterViewModel> { new MultiSelectFilterViewModel(RentaZoResourceManager.Instance.GetString("AvailabilityCalendar.Filter.All"), string.Empty, true) };
            list.AddRange(items.OrderBy(i => i.DisplayName, StringComparer.CurrentCultureIgnoreCase));
            return list;
        }

        /// <summary>
        /// A list of check boxes. Ticking the "all" entry clears the others; ticking another clears
        /// "all"; the keys of the ticked ordinary entries are handed on (none: no filtering).
        /// </summary>
        private void addList(string titleKey, List<MultiSelectFilterViewModel> items, Action<List<string>> setSelection)
        {
            panel.Children.Add(new Label { Content = RentaZoResourceManager.Instance.GetString(titleKey) });
            foreach (var item in items)
            {
                var checkBox = new CheckBox { Content = item.DisplayName, DataContext = item, IsChecked = item.IsSelected };
                checkBox.Click += (s, e) =>
                {
                    item.IsSelected = checkBox.IsChecked == true;
                    foreach (var other in items.Where(i => i != item && item.IsSelected && (item.AllSelector || i.AllSelector)))
                        other.IsSelected = false;
                    if (!items.Any(i => i.IsSelected))
                        items[0].IsSelected = true;
                    foreach (CheckBox box in panel.Children.OfType<CheckBox>().Where(b => b.DataContext is MultiSelectFilterViewModel m && items.Contains(m)))
                        box.IsChecked = ((MultiSelectFilterViewModel)box.DataContext).IsSelected;
                    setSelection(items.Where(i => i.IsSelected && !i.AllSelector).Select(i => i.Key).ToList());
                };
                panel.Children.Add(checkBox);
            }
        }
    }
}
