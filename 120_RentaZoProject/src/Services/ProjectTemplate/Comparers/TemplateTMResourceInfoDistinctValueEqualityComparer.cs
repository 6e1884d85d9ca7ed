/*
 * Compares template translation memory resources by value, so separate objects with the same
 * resource and languages count as one entry, as Distinct or a HashSet would need.
 */
using RentaZo.TranslationEnvironment.ProjectTemplate;
using System.Collections.Generic;

namespace RentaZo.Project.Services.ProjectTemplate.Comparers
{
    public class TemplateTMResourceInfoDistinctValueEqualityComparer : IEqualityComparer<TemplateTMResourceInfo>
    {
        public bool Equals(TemplateTMResourceInfo x, TemplateTMResourceInfo y)
        {
            if (x == y)
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            // The same resource id with a different target language still counts as a different
            // entry.
            return
                x.ResourceId == y.ResourceId 
                && x.SourceLanguage == y.SourceLanguage
                && x.TargetLanguage == y.TargetLanguage
                && x.AssignmentLanguage == y.AssignmentLanguage;
        }

        public int GetHashCode(TemplateTMResourceInfo tmResource)
        {
            // XORs the hashes of the four fields that Equals compares, so equal items always hash
            // alike.
            return
                tmResource.ResourceId.GetHashCode()
                ^ tmResource.SourceLanguage.GetHashCode()
                ^ tmResource.TargetLanguage.GetHashCode()
                ^ tmResource.AssignmentLanguage.GetHashCode();
        }
    }
}
