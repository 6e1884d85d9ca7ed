namespace RentaZo.Termbase.GUI.Edit
{
    /// <summary>
    /// Written from its callers (no part holds it): the mode the TB entry form is opened in.
    /// </summary>
    public enum TBEntryEditFormMode
    {
        New
    }
}
