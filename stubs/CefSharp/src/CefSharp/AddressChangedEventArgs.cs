// Stand-in for CefSharp (embedded Chromium browser): no browser engine runs here.
using System;

namespace CefSharp
{
    /// <summary>The address a browser has navigated to.</summary>
    public class AddressChangedEventArgs : EventArgs
    {
        public AddressChangedEventArgs(string address)
        {
            Address = address;
        }

        public string Address { get; }
    }
}
