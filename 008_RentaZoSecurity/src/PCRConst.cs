namespace RentaZo.Security
{
    /// <summary>
    /// Permission id used in policy files.
    /// </summary>
    public static class PCRConst
    {
        /// <summary>Id for Shared Administration Permission (in policy files)</summary>
        public const int SharedAdminPermId = 1000;
    }
}
