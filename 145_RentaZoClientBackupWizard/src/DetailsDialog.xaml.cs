/*
 * Dialog that shows a sequence of strings in its list view, localized at construction outside the
 * designer like the other wizard controls. Callers use the ShowAsync overload that takes the
 * items: it sets them as the list's source and then shows the dialog through
 * ContentDialog.ShowAsync.
 */
using RentaZo.Controls;
using RentaZo.Utils.Gui;
using ModernWpf.Controls;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace RentaZo.ClientBackup.Wizard
{
    /// <summary>
    /// Interaction logic for DetailsDialog.xaml
    /// </summary>
    [ToDoLocalize]
    public partial class DetailsDialog : ContentDialog
    {
        public DetailsDialog()
        {
            InitializeComponent();
            if (!WPFDesignHelper.IsDesigning())
            {
                ControlLocalizer.Instance.SetAllWPFTexts(
                    Assembly.GetExecutingAssembly(),
                    this
                );
            }
        }

        public async Task<ContentDialogResult> ShowAsync(IEnumerable<String> items)
        {
            // The sequence is assigned directly, so the list view enumerates exactly what the
            // caller passed.
            listView.ItemsSource = items;
            return await base.ShowAsync();
        }
    }
}
