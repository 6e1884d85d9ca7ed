// Stand-in for the word processor's interop (Microsoft.Office.Interop.Word): no program runs here.
namespace Microsoft.Office.Interop.Word
{
    /// <summary>The application as created from its class id.</summary>
    public interface Application
    {
        bool Visible { get; set; }
        WdWindowState WindowState { get; set; }
        int Top { get; set; }
        Languages Languages { get; }
        Documents Documents { get; }
        /// <summary>Quits with the program's defaults for the three optional arguments.</summary>
        void Quit();
        void Quit(ref object saveChanges, ref object originalFormat, ref object routeDocument);
    }
}
