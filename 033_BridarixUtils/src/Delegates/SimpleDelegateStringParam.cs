namespace Bridarix.Utils.Delegates
{
    /// <summary>
    /// A callback with one string argument (e.g. a progress text).
    /// </summary>
    public delegate void SimpleDelegateStringParam(string p);
}
