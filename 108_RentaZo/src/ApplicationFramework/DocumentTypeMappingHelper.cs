/*
 * Formats a type as full name, comma, then assembly simple name, without version or culture.
 */
using System;

namespace RentaZo.ApplicationFramework
{
    public static class DocumentTypeMappingHelper
    {
        public static string ToTypeName(this Type documentType)
        {
            return string.Format("{0},{1}", documentType.FullName, documentType.Assembly.GetName().Name);
        }
    }
}
