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
    }
}
