namespace RentaZo.ApplicationFramework.Legacy
{
    /// <summary>
    /// The older document: 147's RentaZo.ApplicationFramework.Document shown by the older DocumentControl (this
    /// namespace). Written from the calls of the older CommandManager (DocumentControl's HasAlwaysCommandHandler,
    /// SelectedRibbonPageName, ForceHiddenRibbonPageName) and DocTypeManager (this namespace), which read its
    /// control as the older one.
    /// </summary>
    public abstract class Document : RentaZo.ApplicationFramework.Document
    {
        /// <summary>The older control that shows the document.</summary>
        public new DocumentControl DocumentControl { get; set; }
    }
}
