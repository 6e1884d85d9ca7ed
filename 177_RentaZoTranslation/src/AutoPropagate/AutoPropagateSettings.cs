/*
 * Mutable auto-propagation options; the controller base reads OverwriteConfirmed, which decides
 * whether targets in states 3000, 3200 and 5000 may be replaced.
 */
namespace RentaZo.Translation.AutoPropagate
{
    public class AutoPropagateSettings
    {
        public bool IsEnabled { get; set; }
        public bool IsForwardOnly { get; set; }
        public bool OverwriteConfirmed { get; set; }
        public bool ChangeStatus { get; set; }
        public ushort ChangeRowStatus { get; set; }
    }
}
