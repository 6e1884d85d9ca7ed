namespace RentaZo.Common.PerformanceCounters
{
    /// <summary>
    /// The kind of a performance counter (PerformanceCounterInfo.CounterType, part of its unique id).
    /// No caller names a member yet.
    /// </summary>
    public enum PerformanceCounterType
    {
    }
}
