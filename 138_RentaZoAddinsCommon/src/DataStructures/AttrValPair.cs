/*
 * Holds one inline-tag attribute as a name plus either a stored string or a reference to a
 * separate document row, with the kind encoded in a single Guid field. An empty Guid marks a
 * nontranslatable attribute, and the reserved Guid ending in 1 marks a self-contained translatable
 * one. Any other Guid is the row Guid of a separate-row translatable attribute. The two
 * constructors set these states, the predicates read them, and ValueString and ValueRowGuid throw
 * when asked for the part a state lacks; equality and hashing follow the same three states.
 */
using System;
using Bridarix.Utils;

namespace RentaZo.Addins.Common.DataStructures
{
    public class AttrValPair
    {
        private readonly string name;
        private readonly string valueString;
        /// <summary>
        /// Zero Guid: nontranslatable
        /// </summary>
        private readonly Guid valueGuid;

        /// <summary>
        /// Reserved marker values for valueGuid; the row-Guid constructor rejects both, so a real
        /// row Guid is never mistaken for either state.
        /// </summary>
        private static Guid guidNonTrans = Guid.Empty;
        private static Guid GuidSelfContainedTrans = new Guid("00000000000000000000000000000001");

        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Attribute is translatable and the translated string appears in a different document row, the one with the RowGuid property.
        /// </summary>
        public bool IsSeparateRowTranslatable
        {
            get { return valueGuid != guidNonTrans && valueGuid != GuidSelfContainedTrans; }
        }

        /// <summary>
        /// Attribute is translatable and the translated(!) string appears in this AttrValPair instance.
        /// </summary>
        public bool IsSelfContainedTranslatable
        {
            get { return valueGuid == GuidSelfContainedTrans; }
        }

        public bool IsTranslatable
        {
            get { return valueGuid != guidNonTrans; }
        }

        /// <summary>
        /// Do not call if the attribute is not directly stored with a value.
        /// </summary>
        public string ValueString
        {
            get
            {
                if (IsSeparateRowTranslatable)
                {
                    throw new InvalidOperationException("Translatable attributes (with value in document row) do not have a value string.");
                }
                return valueString;
            }
        }

        /// <summary>
        /// Do not call if the attribute is not translatable.
        /// </summary>
        public Guid ValueRowGuid
        {
            get
            {
                if (!IsSeparateRowTranslatable)
                {
                    throw new InvalidOperationException("Attribute is not translated in a different row.");
                }
                return valueGuid;
            }
        }

        public override int GetHashCode()
        {
            // Separate-row pairs always have a null valueString and add the constant 3 instead of
            // their Guid hash, so pairs that differ only in row Guid hash alike, matching Equals
            // at NameValueComparison, which ignores row Guids. Example: ("href", g1) and ("href",
            // g2) both hash to GetHash("href") * 31 + 3.
            int hash = StringHasher.GetHash(name);
            if (valueString != null) hash = hash * 31 + StringHasher.GetHash(valueString);
            hash *= 31;
			if(IsSeparateRowTranslatable)
				hash += 3;
			else
				hash += valueGuid.GetHashCode();

            return hash;
        }

        /// <summary>
        /// Checks whether the two parameters are equal in terms of the given comparison
        /// level grade.
        /// </summary>
        public static bool Equals(AttrValPair nvp1, AttrValPair nvp2,
            InlineTag.AttributeComparisonLevel compLevel = InlineTag.AttributeComparisonLevel.NameValueComparison )
        {
            if (nvp1.name != nvp2.name)
                return false;

            // When both pairs refer to separate rows, the row Guids matter only at
            // NameValueLocationComparison; at the default level, two such pairs with equal names
            // are equal whatever rows they point to.
            if (nvp1.IsSeparateRowTranslatable && nvp2.IsSeparateRowTranslatable)
            {
                if (compLevel == InlineTag.AttributeComparisonLevel.NameValueLocationComparison
                    && nvp1.ValueRowGuid != nvp2.ValueRowGuid)
                    return false;
                return true;
            }

            // In the remaining cases a separate-row pair compared with a stored one fails on
            // valueGuid, and two stored pairs must agree on both the string and the self-contained
            // translatable flag.
            if (nvp1.valueString != nvp2.valueString)
                return false;
            if (nvp1.valueGuid != nvp2.valueGuid)
                return false;
            return true;
        }

        public override bool Equals(object obj)
        {
            return obj != null && obj is AttrValPair && Equals(this, (AttrValPair)obj, InlineTag.AttributeComparisonLevel.NameValueComparison);
        }
        
		public AttrValPair(string name, string value, bool selfContainedTranslatable = false)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name", "Attribute name cannot be null");
            }

            this.name = name;
            this.valueString = value;
            this.valueGuid = selfContainedTranslatable ? GuidSelfContainedTrans : guidNonTrans;
        }

        public AttrValPair(string name, Guid rowGuid)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name", "Attribute name cannot be null");
            }
            if (rowGuid == guidNonTrans)
            {
                throw new ArgumentException("Guid is reserved for nontranslatable attributes.", "rowGuid");
            }
            if (rowGuid == GuidSelfContainedTrans)
            {
                throw new ArgumentException("Guid is reserved for self-contained translatable attributes.", "rowGuid");
            }

            this.name = name;
            this.valueString = null;
            this.valueGuid = rowGuid;
        }
    }
}
