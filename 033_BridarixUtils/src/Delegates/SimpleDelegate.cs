namespace Bridarix.Utils.Delegates
{
    /// <summary>
    /// A callback without arguments or result.
    /// </summary>
    public delegate void SimpleDelegate();
}
