/*
 * Keeps popups out of the embedded CefSharp browser: absolute http or https popup targets are
 * opened through Process.Start in the system's default handler, and every popup is cancelled.
 */
using System;
using System.Diagnostics;
using CefSharp;

namespace RentaZo.Termbase.GUI.Edit
{
    internal class WebBrowserLifeSpanHandler : ILifeSpanHandler
    {
        bool ILifeSpanHandler.OnBeforePopup(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName,
            WindowOpenDisposition targetDisposition, bool userGesture,
            IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess,
            out IWebBrowser newBrowser)
        {
            Uri uri;
            // Relative URLs and other schemes, such as file or javascript, fail this check and are
            // dropped without notice.
            if (Uri.TryCreate(targetUrl, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                Process.Start(uri.AbsoluteUri);
            }
            newBrowser = null;
            // Returning true cancels CefSharp's own popup window; newBrowser is set first because
            // it is an out parameter.
            return true;
        }

        bool ILifeSpanHandler.DoClose(IWebBrowser browserControl, IBrowser browser)
        {
            // False lets the default close behaviour proceed.
            return false;
        }

        void ILifeSpanHandler.OnBeforeClose(IWebBrowser browserControl, IBrowser browser)
        {
        }

        void ILifeSpanHandler.OnAfterCreated(IWebBrowser browserControl, IBrowser browser)
        {
        }
    }
}
