namespace RentaZo.Project.LTTimeLogging
{
    internal static class BooleanHelper
    {
        /// <summary>
        /// Returns true only if one of the arguments is true and the other two are false. "Regular" Xor would return true if two were true
        /// </summary>
        public static bool TernaryXor(bool a, bool b, bool c)
        {
            // True only when exactly one argument is true. For example (true, true, false) gives
            // false.
            return (a && !b && !c) || (!a && b && !c) || (!a && !b && c);
        }
    }
}
