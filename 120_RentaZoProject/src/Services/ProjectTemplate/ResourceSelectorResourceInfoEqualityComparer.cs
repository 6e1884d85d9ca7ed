/*
 * Treats resource selector entries as equal when their resource ids match and ignores every other
 * property, so equality and hashing rest on the id alone.
 */
using RentaZo.Controls.WPF.ProjectTemplate;
using System.Collections.Generic;

namespace RentaZo.Project.Services.ProjectTemplate
{
  internal class ResourceSelectorResourceInfoEqualityComparer : IEqualityComparer<ResourceSelectorResourceInfo>
  {
        public bool Equals(ResourceSelectorResourceInfo x, ResourceSelectorResourceInfo y)
        {
            // Two nulls are equal; exactly one null is not.
            if (x == null && y == null)
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            return x.ResourceId == y.ResourceId;
        }

        public int GetHashCode(ResourceSelectorResourceInfo obj)
        {
            return obj.ResourceId.GetHashCode();
        }
    }
}
