/*
 * The WPF view for a termbase entry's details panel. Assigning ViewModel also makes it the
 * DataContext, so the markup's bindings read from that view model. On construction the view
 * localizes its texts through ControlLocalizer using the executing assembly, except in the
 * designer.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI;
using RentaZo.Translation.Termbase.Interfaces;

namespace RentaZo.Translation.Termbase
{
    [SuppressMessage("ReSharper", "SuggestVarOrType_BuiltInTypes")]
    [SuppressMessage("ReSharper", "SuggestVarOrType_Elsewhere")]
    [SuppressMessage("ReSharper", "SuggestVarOrType_SimpleTypes")]
    [SuppressMessage("ReSharper", "SuggestVarOrType_Generic")]
    public partial class TBDetailsPanel : ViewBase
    {
        private TBDetailsPanelViewModel viewModel;

        public TBDetailsPanelViewModel ViewModel
        {
            get { return this.viewModel; }
            set
            {
                // Keeping the field and DataContext assigned together means bindings and code read
                // the same view model; setting DataContext directly elsewhere would bypass the
                // field.
                this.viewModel = value;
                DataContext = this.viewModel;
            }
        }

        public TBDetailsPanel()
        {
            this.InitializeComponent();
            // In the designer the localizer is skipped, so the markup's own texts are shown there.
            if (!WPFDesignHelper.IsDesigning())
            {
                ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
            }
        }
    }
}
