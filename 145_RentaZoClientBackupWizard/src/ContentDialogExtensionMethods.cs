/*
 * Extension methods that show a ModernWpf ContentDialog in its own modal window and report how it
 * closed. ShowAsWindow wraps the dialog in a ContentDialogWindow and blocks on ShowDialog until
 * that window closes. The window calls OnDialogClose to turn the dialog's button clicks and
 * closing into a boolean callback.
 */
using ModernWpf;
using ModernWpf.Controls;
using System;
using System.Threading.Tasks;

namespace RentaZo.ClientBackup.Wizard
{
    internal static class ContentDialogExtensionMethods
    {
        /// <summary>
        /// A non-null showAsync replaces the dialog's own ShowAsync when the window shows it;
        /// fullSizeDesired decides whether the main window is dimmed by an overlay.
        /// </summary>
        internal static bool? ShowAsWindow(this ContentDialog contentDialog, Func<Task<ContentDialogResult>> showAsync = null, bool fullSizeDesired = true)
        {
            var dialogWindow = new ContentDialogWindow(contentDialog, showAsync,
                                                       fullSizeDesired);
            bool? dialogResult = dialogWindow.ShowDialog();
            return dialogResult;
        }

        internal static void OnDialogClose(this ContentDialog contentDialog, Action<bool> callback)
        {
            // The handlers start as null so each lambda can refer to the others and unsubscribe
            // them.
            TypedEventHandler<ContentDialog, ContentDialogButtonClickEventArgs> primaryHandler = null;
            TypedEventHandler<ContentDialog, ContentDialogButtonClickEventArgs> cancelHandler = null;
            TypedEventHandler<ContentDialog, ContentDialogClosingEventArgs> closingHandler = null;

            // Both button handlers detach each other before the callback runs, so the primary and
            // close buttons report at most once per subscription.
            primaryHandler = (sender, args) =>
            {
                contentDialog.PrimaryButtonClick -= primaryHandler;
                contentDialog.CloseButtonClick -= cancelHandler;
                callback.Invoke(true);
            };

            cancelHandler = (sender, args) =>
            {
                contentDialog.PrimaryButtonClick -= primaryHandler;
                contentDialog.CloseButtonClick -= cancelHandler;
                // Only the close-button path hides the dialog itself.
                contentDialog.Hide();
                callback.Invoke(false);
            };

            // The closing handler removes only itself and reports false.
            closingHandler = (sender, args) => {
                contentDialog.Closing -= closingHandler;
                callback.Invoke(false);
            };

            contentDialog.PrimaryButtonClick += primaryHandler;
            contentDialog.CloseButtonClick += cancelHandler;
            contentDialog.Closing += closingHandler;
        }
    }
}
