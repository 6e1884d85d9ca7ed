namespace Bridarix.Utils.Delegates
{
    /// <summary>
    /// A callback with one bool argument (e.g. whether the content is valid).
    /// </summary>
    public delegate void SimpleDelegateBoolParam(bool p);
}
