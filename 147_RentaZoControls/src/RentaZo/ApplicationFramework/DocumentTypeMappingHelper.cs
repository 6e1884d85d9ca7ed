using System;

namespace RentaZo.ApplicationFramework
{
    /// <summary>
    /// Contains helper method that work on <see cref="RentaZo.ApplicationFramework.DocumentTypeMapping"/>
    /// objects.
    /// </summary>
    public static class DocumentTypeMappingHelper
    {
        /// <summary>
        /// Returns the (entire) type name of <paramref name="documentType"/>.
        /// </summary>
        /// <param name="documentType"><see cref="Type"/> object for which to get the type name.</param>
        /// <returns>Type name, that contains namespace and assembly name.</returns>
        public static string ToTypeName(this Type documentType)
        {
            // Example: type A.B in assembly "Lib" gives "A.B,Lib". The version and key are left
            // out, so this key matches the name passed to Type.GetType only for assemblies it can
            // find by simple name.
            return String.Format("{0},{1}", documentType.FullName, documentType.Assembly.GetName().Name);
        }
    }
}
