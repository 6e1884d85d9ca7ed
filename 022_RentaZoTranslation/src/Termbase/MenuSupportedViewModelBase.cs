/*
 * A base view model that holds a TBHit and offers two commands copying term-pair or whole-entry
 * information to the clipboard in both HTML and plain-text form.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.Controls.WPF.Common;
using RentaZo.Termbase.Common;
using RentaZo.Utils.Gui;

namespace RentaZo.Translation.Termbase
{
    public class MenuSupportedViewModelBase : ViewModelBase
    {
        public TBHit TBHit { get; protected set; }
        public MenuSupportedViewModelBase(TBHit tbHit)
        {
            TBHit = tbHit;
        }

        /// <summary>
        /// Each read of the property creates a new command, and the formatter runs only when the
        /// command executes, so the copy reflects whatever TBHit is set at that moment.
        /// </summary>
        public RelayCommand CopyTermPairInfoCommand => new RelayCommand(() =>
        {
            var plainText = TBHitFormatter.GetTermInfoPlainText(TBHit);
            var html = TBHitFormatter.GetTermInfoHtml(TBHit);
            ClipboardHelper.CopyToClipboard(html, plainText);
        });

        public RelayCommand CopyEntryInfoCommand => new RelayCommand(() =>
        {
            var plainText = TBHitFormatter.GetEntryInfoPlainText(TBHit);
            var html = TBHitFormatter.GetEntryInfoHtml(TBHit);
            ClipboardHelper.CopyToClipboard(html, plainText);
        });
    }
}
