namespace Bridarix.Utils.Delegates
{
    /// <summary>
    /// A callback with one int argument (e.g. a progress value or its maximum).
    /// </summary>
    public delegate void SimpleDelegateIntParam(int p);
}
