/*
 * A WPF user control for one term of a termbase entry; outside the designer it localizes its
 * texts, and when its expander opens it scrolls that expander into view, except for source terms.
 */
using System.CodeDom.Compiler;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using GalaSoft.MvvmLight.CommandWpf;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI;
using RentaZo.Utils.Gui;
namespace RentaZo.Translation.Termbase
{
    public partial class TBTermDetailsControl : UserControl
    {
        public TBTermDetailsControl()
        {
            this.InitializeComponent();
            if (!WPFDesignHelper.IsDesigning())
            {
                ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
            }
        }

        // We use this event to bring an expanded term in to view. 
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as TBTermDetailsControlViewModel;
            // The DataContext is expected to be a term view model; for a source term the expander
            // opens without scrolling.
            if (vm.IsSourceTerm)
                return;

            (sender as Expander).BringIntoView();
        }
    }
}
