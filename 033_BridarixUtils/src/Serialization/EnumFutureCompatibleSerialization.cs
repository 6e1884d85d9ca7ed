using System;

namespace Bridarix.Utils.Serialization
{
    /// <summary>
    /// Stores an enum value by its name, so stored data survives reordering or renumbering of the enum;
    /// a name the enum no longer (or not yet) has is reported instead of read as a wrong value.
    /// </summary>
    public static class EnumFutureCompatibleSerialization
    {
        public static string Serialize<T>(T value) where T : struct, Enum
        {
            return value.ToString();
        }

        public static bool TryDeseralize<T>(string value, out T result) where T : struct, Enum
        {
            return Enum.TryParse(value, false, out result) && Enum.IsDefined(typeof(T), result);
        }

        public static T TryDeseralizeWithFallback<T>(string value, T fallback) where T : struct, Enum
        {
            return TryDeseralize(value, out T result) ? result : fallback;
        }
    }
}
