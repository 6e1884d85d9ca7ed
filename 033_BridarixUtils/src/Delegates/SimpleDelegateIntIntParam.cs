namespace Bridarix.Utils.Delegates
{
    /// <summary>
    /// A callback with two int arguments (e.g. a first index and a count).
    /// </summary>
    public delegate void SimpleDelegateIntIntParam(int p1, int p2);
}
