using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace RentaZo.Networking.Common
{
    /// <summary>
    /// Base of serializable data objects that remember which of their properties were set, so a
    /// modification request carries only what the user changed.
    /// </summary>
    [Serializable]
    public abstract class SerializableChangeTracker
    {
        private readonly HashSet<string> changedProperties = new HashSet<string>();

        /// <summary>Names of the properties set since the object was made.</summary>
        public IEnumerable<string> ChangedProperties => changedProperties;

        /// <summary>Stores the value and marks the property named by the expression as changed.</summary>
        protected void @set<T>(Expression<Func<T>> property, ref T field, T value)
        {
            field = value;
            changedProperties.Add(((MemberExpression)property.Body).Member.Name);
        }
    }
}
