namespace RentaZo.Translation
{
    /// <summary>
    /// The task numbers a job hands to IProgressListener.HandleProgressChange (written from its caller, the
    /// bilingual .mbd importer, which reports the steps of its one utility task: 0 package opened, 1 record and
    /// document read, 2 skeleton and preview files extracted).
    /// </summary>
    public enum ProgressListenerTaskId
    {
        /// <summary>A job's own single task (reading or unpacking a file), stepped by its values.</summary>
        UtilityTask = 0
    }
}
