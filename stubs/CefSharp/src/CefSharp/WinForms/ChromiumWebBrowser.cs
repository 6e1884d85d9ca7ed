// Stand-in for CefSharp (embedded Chromium browser): no browser engine runs here.
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using CefSharp.Internal;

namespace CefSharp.WinForms
{
    /// <summary>The browser control. It shows nothing: loading only records the address, raises AddressChanged and ends the initial load.
    /// As in the real control, a load asked for before the control's window exists happens when the window is created.</summary>
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        private readonly TaskCompletionSource<bool> initialLoad = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        private readonly Frame mainFrame;
        private readonly CookieManager cookieManager = new CookieManager();

        public ChromiumWebBrowser()
        {
            mainFrame = new Frame(this);
        }

        public ChromiumWebBrowser(string address, RequestContext requestContext)
            : this()
        {
            Address = address;
        }

        public event EventHandler<AddressChangedEventArgs> AddressChanged;

        public string Address { get; private set; }
        public ILifeSpanHandler LifeSpanHandler { get; set; }
        public bool ActivateBrowserOnCreation { get; set; }

        public void Load(string url)
        {
            Address = url;
            if (IsHandleCreated)
            {
                navigate();
            }
        }

        /// <summary>Ends when the first page has loaded.</summary>
        public Task WaitForInitialLoadAsync()
        {
            return initialLoad.Task;
        }

        public IFrame GetMainFrame()
        {
            return mainFrame;
        }

        public ICookieManager GetCookieManager()
        {
            return cookieManager;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (Address != null)
            {
                navigate();
            }
            else
            {
                initialLoad.TrySetResult(true);
            }
        }

        private void navigate()
        {
            AddressChanged?.Invoke(this, new AddressChangedEventArgs(Address));
            initialLoad.TrySetResult(true);
        }
    }
}
