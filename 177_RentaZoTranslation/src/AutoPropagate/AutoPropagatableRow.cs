/*
 * Pairs required source and target segments with an auto-propagation opt-out flag; an internal
 * record adds an optional index.
 */
using RentaZo.CoreStructures;

namespace RentaZo.Translation.AutoPropagate
{
    public class AutoPropagatableRow
    {
        public required Segment Source { get; init; }
        public required Segment Target { get; init; }
        public bool IsAutoPropagateDisabled { get; init; }
    }
    internal record AutoPropagatableRowWithIndex(AutoPropagatableRow Row, int? Index);
}
