/*
 * Two nullable-enum wrappers deriving from TBPolymorphicValue, one for TBCaseSense and one for
 * TBPartialMatch, with the same shape: a typed Value, an untyped ValueAsObject for generic
 * callers, a TryParse that returns false, and a Clone.
 */
using System;
using System.Xml.Serialization;

namespace RentaZo.Termbase.Common
{
    [Serializable]
    public class TBCaseSenseValue : TBPolymorphicValue
    {
        private TBCaseSense? value;

        public TBCaseSense? Value { get { return value; } set { this.value = value; } }

        public TBCaseSenseValue()
        {
            value = null;
        }

        public TBCaseSenseValue(TBCaseSense? value)
        {
            this.value = value;
        }

        /// <summary>
        /// XmlIgnore keeps this untyped view out of XML so the value is written once, through
        /// Value; the setter casts, so null stays null and an object of another type throws
        /// InvalidCastException.
        /// </summary>
        [XmlIgnore]
        public override object ValueAsObject
        {
            get { return value; }
            set { this.value = (TBCaseSense?)value; }
        }

        public override bool TryParse(string s, IFormatProvider provider)
        {
            return false;
        }

        /// <summary>
        /// The copy gets the same nullable enum value, so changing it later leaves this instance as
        /// it is.
        /// </summary>
        public override TBPolymorphicValue Clone()
        {
            return new TBCaseSenseValue(value);
        }
    }

    [Serializable]
    public class TBPartialMatchValue : TBPolymorphicValue
    {
        private TBPartialMatch? value;

        public TBPartialMatch? Value { get { return value; } set { this.value = value; } }

        public TBPartialMatchValue()
        {
            value = null;
        }

        public TBPartialMatchValue(TBPartialMatch? value)
        {
            this.value = value;
        }

        [XmlIgnore]
        public override object ValueAsObject
        {
            get { return value; }
            set { this.value = (TBPartialMatch?)value; }
        }

        public override bool TryParse(string s, IFormatProvider provider)
        {
            return false;
        }

        public override TBPolymorphicValue Clone()
        {
            return new TBPartialMatchValue(value);
        }
    }
}
