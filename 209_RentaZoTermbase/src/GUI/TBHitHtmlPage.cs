using RentaZo.Controls;
using RentaZo.Termbase.Common;
using System.Reflection;
using System.IO;
// The older hit's name (032's BridgeServiceObjects.cs: a repeat, out) for the current TBHit.
using TBHitEx = RentaZo.Termbase.Common.TBHit;

namespace RentaZo.Termbase.GUI
{
    /// <summary>
    /// Html page which hosts a TBHit HtmlControl.
    /// </summary>
    public class TBHitHtmlPage : HtmlPage<TBHitEx>
    {
        #region Constructors

        /// <summary>
        /// Constructor. Loads the stylesheet and adds the sent HtmlControl.
        /// </summary>
        /// <param name="htmlControl">HTML control.</param>
        /// <param name="data">TBHitEx object.</param>
        public TBHitHtmlPage(TBHitHtmlControl htmlControl, TBHitEx data)
            : base(data)
        {
            // The stylesheet is an embedded resource named after this class's namespace plus
            // ".TBHit.css". Changing the namespace or the file name breaks this lookup.
            Assembly thisAssembly = Assembly.GetExecutingAssembly();
            Stream stream = thisAssembly.GetManifestResourceStream(typeof(TBHitHtmlPage).Namespace + ".TBHit.css");
            StreamReader reader = new StreamReader(stream);
            this.CSS = reader.ReadToEnd();
            reader.Close();
            // The control is added after the CSS has been assigned.
            this.AddControl(htmlControl);
        }
        #endregion

        /// <summary>
        /// Overridden method; the page has no controls to initialize.
        /// </summary>
        protected override void InitControls()
        {
        }
    }
}
