/*
 * Looks up an attribute on a section tag by exact, case-sensitive name and returns its value.
 */
namespace RentaZo.DocConverters.Visio
{
    using Bridarix.Utils;
    using RentaZo.Common;
    using RentaZo.CoreStructures;
    using RentaZo.DocConverterFramework.Sdk;
    using System.Linq;

    internal static class ExtensionMethods
    {
        internal static string GetAttribute(this SectionTag tag, string name)
        {
            var attrib = tag.Attributes.FirstOrDefault(p => p.Name == name);

            // A missing attribute yields null. If several attributes share the name, the first one
            // wins.
            if (attrib == null)
                return null;

            return attrib.Value;
        }
    }
}
