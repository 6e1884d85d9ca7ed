/*
 * Pairs a meta field's name and scope with its value and keeps the value non-null. The constructor
 * and the Value setter both throw ArgumentNullException on null, which lets Clone call
 * value.Clone() without a check. Name and scope accept anything.
 */
using System;

namespace RentaZo.Termbase.Common
{
    [Serializable]
    public class TBMetaInfo
    {
        private string name;
        private TBMetaScope scope;
        private TBPolymorphicValue value;

        public TBMetaInfo(string name, TBMetaScope scope, TBPolymorphicValue value)
        {
            if (value == null)
                throw new ArgumentNullException("Value");
            this.name = name;
            this.scope = scope;
            this.value = value;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public TBMetaScope Scope
        {
            get { return scope; }
            set { scope = value; }
        }

        public TBPolymorphicValue Value
        {
            get { return value; }
            set 
            {
                if (value == null)
                    throw new ArgumentNullException("Value");
                this.value = value; 
            }
        }

        public TBMetaInfo Clone()
        {
            return new TBMetaInfo(name, scope, value.Clone());
        }
    }
}
