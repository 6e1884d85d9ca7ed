namespace Bridarix.Utils
{
    /// <summary>
    /// Progress of a long operation as a current value against a maximum, with a cancel request the
    /// worker polls.
    /// </summary>
    public interface ISimpleProgressContext
    {
        int MaxProgress { get; set; }

        int CurrentProgress { get; set; }

        bool IsCancelled { get; }
    }
}
