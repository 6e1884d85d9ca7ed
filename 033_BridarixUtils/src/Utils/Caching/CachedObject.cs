using System;

namespace Bridarix.Utils.Utils
{
    /// <summary>
    /// A value kept for a fixed time (120's DocumentVersionController keeps a document's version list
    /// fetched from the server): it expires that long after it was last set, and before it is first set.
    /// </summary>
    public class CachedObject<T>
    {
        private readonly TimeSpan lifetime;
        private T data;
        private DateTime setAtUtc = DateTime.MinValue;

        public CachedObject(TimeSpan lifetime)
        {
            this.lifetime = lifetime;
        }

        public T Data
        {
            get { return data; }
            set
            {
                data = value;
                setAtUtc = DateTime.UtcNow;
            }
        }

        public bool IsExpired()
        {
            return setAtUtc == DateTime.MinValue || DateTime.UtcNow - setAtUtc > lifetime;
        }
    }
}
