using System;

namespace RentaZo.DocConverterFramework.Sdk.XmlUtils.EntityGroups
{
    /// <summary>
    /// An entity group whose table the first commit does not ship: it holds no entries yet, so every lookup misses (-1 / null).
    /// </summary>
    public static class ISOPUB
    {
        public static int getEntity(String name) { return EntityTable.Find(names, values, name); }

        public static String getEntity(int Value) { return EntityTable.Find(names, values, Value); }

        private static String[] names = { };

        private static String[] values = { };
    }
}
