namespace RentaZo.CoreStructures
{
    public static class ReadOnlyReasons
    {
        public const byte RoleLowerThanRowStatus = 100;
        /// <summary>
        /// The indirect variant lets a caller tell a directly applied restriction from one that
        /// arrived some other way.
        /// </summary>
        public const byte RoleLowerThanRowStatus_Indirect = 101;
        // 214's HandoffHelper: a row whose content came from a handoff package, and one made read-only for a handoff
        // package (numbers after the existing ones: the reasons are stored with the row).
        public const byte ContentFromHandoffPackage = 102;
        public const byte ReadOnlyToHandoffPackage = 103;
    }
}
