/*
 * Confirms and performs removal of one or more regexes from the custom library by name. Either
 * constructor fixes the item list and picks a singular or plural confirmation text from the
 * resources. Delete then removes each item and closes DeleteRegexDialog, which must already be
 * assigned.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.CommonControls.RegexAssistant.Models;
using RentaZo.Controls.WPF.Common;
using System.Collections.Generic;

namespace RentaZo.CommonControls.RegexAssistant
{
    public class DeleteRegexDialogViewModel : ViewModelBase
    {
        private readonly RegexLibrary regexLibrary;
        private readonly List<RegexLibraryItem> items;
        private string labelConfirmContent;

        public DeleteRegexDialogViewModel(RegexLibrary regexLibrary, RegexLibraryItem item)
        {
            this.regexLibrary = regexLibrary;
            items = new List<RegexLibraryItem> { item };
            DeleteCommand = new RelayCommand(Delete);
            LabelConfirmContent = Common.RentaZoResourceManager.Instance.GetString("DeleteRegexDialogViewModel.lbConfirmSingle.Text");
        }

        public DeleteRegexDialogViewModel(RegexLibrary regexLibrary, List<RegexLibraryItem> items)
        {
            this.regexLibrary = regexLibrary;
            // Copies the caller's list, so later changes to that list do not alter what gets
            // deleted.
            this.items = new List<RegexLibraryItem>(items);
            DeleteCommand = new RelayCommand(Delete);
            // An empty list gets the plural text, and Delete then removes nothing but still closes
            // with DialogResult true.
            LabelConfirmContent = items.Count == 1
                ? Common.RentaZoResourceManager.Instance.GetString("DeleteRegexDialogViewModel.lbConfirmSingle.Text")
                : Common.RentaZoResourceManager.Instance.GetString("DeleteRegexDialogViewModel.lbConfirmMultiple.Text");
        }

        public DeleteRegexDialog DeleteRegexDialog { get; set; }

        public RelayCommand DeleteCommand { get; }

        /// <summary>
        /// A name is shown only when exactly one item is being deleted; any other count shows an
        /// empty string.
        /// </summary>
        public string RegexName => items.Count == 1 ? items[0].Name : string.Empty;

        public string LabelConfirmContent
        {
            get => labelConfirmContent;
            set => Set(ref labelConfirmContent, value);
        }

        private void Delete()
        {
            foreach(var item in items)
            {
                regexLibrary.RemoveRegexFromCustomLibrary(item.Name);
            }
            DeleteRegexDialog.DialogResult = true;
            DeleteRegexDialog.Close();
        }
    }
}
