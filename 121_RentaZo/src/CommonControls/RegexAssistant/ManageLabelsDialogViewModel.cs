/*
 * Builds the rows of a label-management dialog from a set of regex library items, counting for
 * each label how many of those items carry it, and lets the user add or delete labels through two
 * relay commands. Adding a label sets its count to the number of items passed in, which marks it
 * as applying to every one of them, and IsEdited records that something changed.
 * LabelAndAffectedRegexesHelper does the counting, and LabelAndAffectedRegexes is the bindable
 * row, equal to another row only when both name and count match.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.CommonControls.RegexAssistant.Models;
using RentaZo.Common;
using RentaZo.Controls.WPF.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;

namespace RentaZo.CommonControls.RegexAssistant
{
    public class ManageLabelsDialogViewModel : ViewModelBase
    {
        ObservableCollection<LabelAndAffectedRegexes> items;

        public ObservableCollection<LabelAndAffectedRegexes> Items
        {
            get => items;
            set => Set(ref items, value);
        }
        public string WarningText { get; set; }
        public bool IsEdited { get; private set; }
        public int RegexCount { get; set; }
        public bool ShowWarning { get; set; }
        /// <summary>
        /// ShowWarning is set when the items passed in are fewer or more than totalRegexCount; for
        /// example, 3 of 10 gives the plural text formatted with 3, and exactly one item picks the
        /// singular text.
        /// </summary>
        public ManageLabelsDialogViewModel(List<RegexLibraryUIItem> items, int totalRegexCount)
        {
            SetItems(items);
            AddCommand = new RelayCommand<TextBox>((tb) => Add(tb));
            DeleteCommand = new RelayCommand<LabelAndAffectedRegexes>((item) => Delete(item));
            ShowWarning = items.Count != totalRegexCount;
            if (ShowWarning)
            {
                WarningText = items.Count == 1 ? RentaZoResourceManager.Instance.GetString("ManageLabelsDialogViewModel.WarningText.Text.Singular") : string.Format(RentaZoResourceManager.Instance.GetString("ManageLabelsDialogViewModel.WarningText.Text"), items.Count);
            }
        }

        public RelayCommand<TextBox> AddCommand { get; }
        public RelayCommand<LabelAndAffectedRegexes> DeleteCommand { get; }

        /// <summary>
        /// Row order follows the dictionary's enumeration, and RegexCount keeps the number of items
        /// so Add can mark a label as covering all of them.
        /// </summary>
        private void SetItems(List<RegexLibraryUIItem> items)
        {
            var labelRegexCount = LabelAndAffectedRegexesHelper.CountLabelsForRegexes(items);
            Items = new ObservableCollection<LabelAndAffectedRegexes>(labelRegexCount.Select(x => new LabelAndAffectedRegexes(x.Key, x.Value)).ToList());
            RegexCount = items.Count;
        }

        /// <summary>
        /// Empty text is ignored, and the name match is exact and case-sensitive. An existing label
        /// on 2 of 5 items is raised to 5, but one already on all 5 leaves IsEdited untouched. The
        /// box is cleared in both branches.
        /// </summary>
        private void Add(TextBox textBox)
        {
            if (string.IsNullOrEmpty(textBox.Text))
            {
                return;
            }
            var item = Items.FirstOrDefault(x => x.LabelName == textBox.Text);
            if (item != null)
            {
                if (item.AffectedRegexCount != RegexCount)
                {
                    item.AffectedRegexCount = RegexCount;
                    IsEdited = true;
                    // The collection itself does not change here, so Items is announced again on
                    // top of the row's own AffectedRegexCount notification.
                    RaisePropertyChanged(nameof(Items));
                }
            }
            else
            {
                Items.Add(new LabelAndAffectedRegexes(textBox.Text, RegexCount));
                IsEdited = true;
            }
            textBox.Text = string.Empty;
        }

        /// <summary>
        /// Removal uses the row equality below, and IsEdited is set even if no row was removed.
        /// </summary>
        private void Delete(LabelAndAffectedRegexes item)
        {
            Items.Remove(item);
            IsEdited = true;
        }
    }

    public class LabelAndAffectedRegexes : IEquatable<LabelAndAffectedRegexes>, INotifyPropertyChanged
    {
        private string labelName;
        private int affectedRegexCount;

        public string LabelName
        {
            get => labelName;
            set
            {
                labelName = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(LabelName)));
            }
        }
        public int AffectedRegexCount
        {
            get => affectedRegexCount;
            set
            {
                affectedRegexCount = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AffectedRegexCount)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public LabelAndAffectedRegexes(string labelName, int affectedRegexCount)
        {
            LabelName = labelName;
            AffectedRegexCount = affectedRegexCount;
        }

        /// <summary>
        /// Two rows with the same label but different counts are unequal; GetHashCode hashes the
        /// same pair, so both stay consistent.
        /// </summary>
        public bool Equals(LabelAndAffectedRegexes other)
        {
            if (other == null)
            {
                return false;
            }

            return LabelName == other.LabelName && AffectedRegexCount == other.AffectedRegexCount;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as LabelAndAffectedRegexes);
        }

        public override int GetHashCode()
        {
            return (LabelName, AffectedRegexCount).GetHashCode();
        }
    }

    public static class LabelAndAffectedRegexesHelper
    {
        /// <summary>
        /// Each occurrence of a label in an item's Labels adds one. For items A{x, y} and B{x} the
        /// result is x:2, y:1, and an empty list gives an empty dictionary.
        /// </summary>
        public static Dictionary<string, int> CountLabelsForRegexes(List<RegexLibraryUIItem> list)
        {
            Dictionary<string, int> ParentRegexLabels = new Dictionary<string, int>();

            foreach (var item in list)
            {
                foreach (var label in item.Labels)
                {
                    if (ParentRegexLabels.ContainsKey(label.Value))
                    {
                        ParentRegexLabels[label.Value]++;
                    }
                    else
                    {
                        ParentRegexLabels.Add(label.Value, 1);
                    }
                }
            }
            return ParentRegexLabels;

        }
    }
}
