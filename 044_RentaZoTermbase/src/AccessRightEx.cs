namespace RentaZo.Termbase
{
    /// <summary>
    /// Access levels of a termbase kept on this computer (its offline rights, on the termbase permission scale:
    /// 1 lookup, 2 modify, 3 review, 1000 admin).
    /// </summary>
    public static class AccessRightEx
    {
        /// <summary>
        /// Needed to add, change or delete entries.
        /// </summary>
        public const int MakeProjectChange = 2;
    }
}
