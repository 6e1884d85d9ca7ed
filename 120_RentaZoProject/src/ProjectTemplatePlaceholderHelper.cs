/*
 * Turns a list of placeholder types into PlaceholderDescriptor objects, in list order.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.Controls;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
    public static class ProjectTemplatePlaceholderHelper
    {
        public static IEnumerable<PlaceholderDescriptor> GetPlaceholderDescriptors(List<ProjectTemplatePlaceholderType> placeholders, PlaceholderResolver placeholderResolver)
        {
            // Each descriptor takes the enum name, localized UI text, description and the
            // resolver's entry for that type; Select defers all of this until enumeration.
            return placeholders.Select(ph => new PlaceholderDescriptor(ph.ToString(),
                ProjectTemplatePlaceholderTypeHelper.GetLocalizedUIString(ph),
                ProjectTemplatePlaceholderTypeHelper.GetLocalizedDescription(ph),
                placeholderResolver[ph]));
        }
    }
}
