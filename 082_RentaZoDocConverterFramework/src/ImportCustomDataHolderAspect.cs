using System;
using System.Collections.Generic;

using RentaZo.DocConverterFramework.Sdk; // the framework's types this older class names are 148's (Sdk) now
namespace RentaZo.DocConverterFramework.Legacy.Older
{
    /// <summary>
    /// This aspect is used for passing special configuration values to the filters, based on the document import settings.
    /// For example, a filter's speciality may be segmentation, and in that case, segmentation should only occur if it is turned
    /// on in the import settings. In that case, this class' conf-holding functions will return the important configurations
    /// from the document import settings.
    /// </summary>
    public class ImportCustomDataHolderAspect : ICloneable
    {
        // ReSharper disable once CollectionNeverUpdated.Local
        private readonly Dictionary<string,object> data = new Dictionary<string, object>();

        /// <summary>
        /// Convenience form that holds a single key and value.
        /// </summary>
        public ImportCustomDataHolderAspect(string key, object value)
            : this(new Dictionary<string, object> { { key, value } })
        {
        }

        public ImportCustomDataHolderAspect(IDictionary<string, object> data)
        {
            // Copies the given entries, so later changes to the caller's dictionary are not seen.
            // A null argument throws.
            this.data = new Dictionary<string, object>(data);
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            object valueAsObject;
            // A key holding a value of another type reports false, just like a missing key.
            if (data.TryGetValue(key, out valueAsObject) && valueAsObject is T)
            {
                value = (T)valueAsObject;
                return true;
            }

            value = default(T);
            return false;
        }

        public object Clone()
        {
            // Shallow clone: the copy shares the same dictionary and the same value objects.
            return MemberwiseClone();
        }
    }
}
