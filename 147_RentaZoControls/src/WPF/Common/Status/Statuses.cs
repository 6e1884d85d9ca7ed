namespace RentaZo.Controls.WPF.Common.Status
{
    /// <summary>
    /// State of an execution
    /// </summary>
    public enum Statuses
    {
        /// <summary>
        /// Idle is the default value, zero.
        /// </summary>
        Idle,
        InProgress,
        Paused,
        Aborted,
        Succeeded,
        Failed
    }
}
