using System;

namespace RentaZo.DocConverterFramework.Sdk.XmlUtils.EntityGroups
{
    /// <summary>
    /// The lookups of the entity groups that XmlEscapeHelper's groups do inline: parallel name and hex value arrays.
    /// </summary>
    internal static class EntityTable
    {
        internal static int Find(String[] names, String[] values, String name)
        {
            int i = Array.IndexOf(names, name);
            return i < 0 ? -1 : Convert.ToInt32(values[i], 16);
        }

        internal static String Find(String[] names, String[] values, int value)
        {
            int i = Array.IndexOf(values, value.ToString("X"));
            return i < 0 ? null : names[i];
        }
    }
}
