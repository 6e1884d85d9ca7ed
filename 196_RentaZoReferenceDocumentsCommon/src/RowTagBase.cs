/*
 * Base for serializable row tags recording who changed a row and when.
 */
using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.ReferenceDocuments.Common
{
    [Serializable]
    public class RowTagBase : ICompactSerializable
    {
        public string UserName;
        public DateTime LastChanged = DateTime.MinValue;

        protected RowTagBase()
        {
        }

        public RowTagBase(string userName, DateTime lastChanged)
        {
            UserName = userName;
            LastChanged = lastChanged;
        }

        /// <summary>
        /// The base CompactSave throws InvalidOperationException, so every tag that is saved must
        /// be a derived type that overrides it.
        /// </summary>
        public virtual void CompactSave(ByteBuffer oStream)
        {
            throw new InvalidOperationException("Derived class must implement this method.");
        }
    }
}
