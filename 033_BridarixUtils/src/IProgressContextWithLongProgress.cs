namespace Bridarix.Utils
{
    /// <summary>
    /// Progress counted in long values (such as bytes of a large file), for a context that also
    /// shows it as an int percentage.
    /// </summary>
    public interface IProgressContextWithLongProgress
    {
        long MaxProgressL { get; set; }

        long CurrentProgressL { get; set; }

        long MaxGlobalProgressL { get; set; }

        long CurrentGlobalProgressL { get; set; }
    }
}
