/*
 * Extension methods that read and overwrite the value of a named attribute on a SectionTag,
 * matching the name exactly against each entry in tag.Attributes.
 */
using RentaZo.DocConverterFramework.Sdk;
using System.Linq;

namespace RentaZo.DocConverters.SDLXLIFF
{
    internal static class ExtensionMethods
    {
        /// <summary>
        /// Returns the value of the first attribute whose name matches, or null when there is none,
        /// so null cannot tell a missing attribute from one whose value is null.
        /// </summary>
        internal static string GetAttribute(this SectionTag tag, string name)
        {
            SectionAttribute sectionAttribute = tag.Attributes.FirstOrDefault((SectionAttribute p) => p.Name == name);
            if (sectionAttribute == null)
            {
                return null;
            }
            return sectionAttribute.Value;
        }

        /// <summary>
        /// Only changes an attribute that already exists (the first match). It never adds one, and
        /// it throws when the name is absent.
        /// </summary>
        internal static void SetAttribute(this SectionTag tag, string name, string value)
        {
            for (int i = 0; i < tag.Attributes.Count; i++)
            {
                if (tag.Attributes[i].Name == name)
                {
                    tag.Attributes[i].Value = value;
                    return;
                }
            }
            throw new System.Exception("Attribute " + name + "not found for " + tag.Name + " tag!");
        }
    }
}
