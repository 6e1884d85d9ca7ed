namespace RentaZo.Common.Job
{
    /// <summary>
    /// What a job knows about resuming itself (see ResumableContext and NotResumableContext).
    /// </summary>
    public interface IResumableContext
    {
    }
}
