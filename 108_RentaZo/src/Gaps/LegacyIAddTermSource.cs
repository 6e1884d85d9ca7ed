namespace RentaZo.ApplicationFramework.Legacy
{
    /// <summary>
    /// The older add-term source, which also hands on the terminology session of the project document. Written from
    /// the calls of the older AddTermEnabledControl (src/ApplicationFramework/AddTermEnabledControl.cs, this namespace):
    /// it implements this and reads the session of the project document through it. 147's
    /// RentaZo.ApplicationFramework.IAddTermSource (the quick-add flag) is the current one; this one adds the session.
    /// </summary>
    public interface IAddTermSource : RentaZo.ApplicationFramework.IAddTermSource
    {
        /// <summary>The terminology session the source works in; null when it has none.</summary>
        object QTermSecureSession { get; }
    }
}
