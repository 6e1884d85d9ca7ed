using System;
using System.Text;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common;

namespace RentaZo.DocConverters.SDLXLIFF
{
    /// <summary>
    /// An instance of this class describes the translation state in terms of rentaZo.
    /// These states are stable for long-term data storage and it is impossible to change them by future rentaZo updates.
    /// </summary>
    [Serializable]
    internal class RentaZoState : IEquatable<RentaZoState>, ICloneable
    {
        private ushort val;
        private string id, locStr;

        /// <summary>
        /// The persistent numeric value of the state.
        /// </summary>
        /// <value>A 16-bit nonnegative integer</value>
        internal ushort Value
        {
            get { return val; }
        }

        /// <summary>
        /// The identifier of the state, as expected on the POFilter's configuration list.
        /// </summary>
        internal string Identifier
        {
            get { return id; }
        }

        /// <summary>
        /// The localized version of the state, as provided by the POFilter's configuration list.
        /// </summary>
        internal string LocalizedForm
        {
            get { return locStr; }
        }

        internal RentaZoState(ushort val, string id)
        {
            this.val = val;
            this.id = id;
            // The localized text is looked up once, when the instance is built, from a resource
            // key made from the identifier, for example "POFilter.TranslationStates." + id.
            this.locStr = RentaZoResourceManager.Instance.GetString("POFilter.TranslationStates." + id);
        }

        public bool Equals(RentaZoState other)     //implements IEquatable
        {
            // Equality is decided by the numeric value. A matching value with a different
            // identifier, or the reverse, means two state declarations conflict, so it throws
            // rather than return a misleading result. A null argument throws
            // NullReferenceException.
            bool result = this.val == other.val;
            if (result != (this.id == other.id)) // This would be an internal error. Changing it can break compatibility between rentaZo versions.
                throw new Exception("Inconsistent rentazo state declarations.");
            return result;
        }

        public object Clone()                    // implements IClonable
        {
            // A shallow copy is enough, because every field is either a ushort or an immutable
            // string.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Provides a clone that contains the same type as the instance that it clones.
        /// </summary>
        public RentaZoState CloneWithType()
        {
            return (RentaZoState)this.Clone();
        }

        public override string ToString()
        {
            return this.locStr;
        }
    }
}
