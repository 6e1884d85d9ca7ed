/*
 * Holds a translation memory filter made of a Strict or Soft filter type, a penalty and a list of
 * conditions, which LocalizedFilterText joins with a localized AND. The filter round-trips through
 * XML, where WriteXml and the static ReadXml hand each condition to TMFilterCondition. It also
 * round-trips through a compact byte format via CompactSave and the ByteBuffer constructor. Clone
 * copies every condition, so a caller can replace entries in the copy without touching the
 * original. Each reader must consume elements and fields in the order its writer produces them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Bridarix.Utils.Serialization;

namespace RentaZo.TranslationMemory.Common
{
    [Serializable]
    public class TMFilter : ICompactSerializable
    {
        public readonly TMFilterTypes FilterType;
        public readonly List<TMFilterCondition> Conditions;
        /// <summary>
        /// The validating constructors keep this within 0 to 100 inclusive; the setter assigns
        /// without a check.
        /// </summary>
        private int penalty;
        public int Penalty
        {
            get { return penalty; }
            set { penalty = value; }
        }
        #region XML writing / reading
        public const string TagName_Root = "TMFilter";
        public const string TagName_FilterType = "TMFilterType";
        public const string TagName_Penalty = "Penalty";
        #endregion

        public TMFilter()
        {
        }

        /// <summary>
        /// Always yields a Strict filter with penalty 0.
        /// </summary>
        public TMFilter(List<TMFilterCondition> conditions)
        {
            FilterType = TMFilterTypes.Strict;
            Conditions = conditions;
            penalty = 0;
        }

        /// <summary>
        /// Yields a Soft filter; a penalty of 100 is accepted, while 101 or -1 throws.
        /// </summary>
        public TMFilter(List<TMFilterCondition> conditions, int penalty)
        {
            if (conditions == null)
                throw new ArgumentNullException("conditions");
            if (penalty < 0 || penalty > 100)
                throw new ArgumentOutOfRangeException("penalty");

            FilterType = TMFilterTypes.Soft;
            Conditions = conditions;
            this.penalty = penalty;
        }

        /// <summary>
        /// Rebuilds a filter of either type for Clone and ReadXml, with the same checks as the Soft
        /// constructor.
        /// </summary>
        private TMFilter(TMFilterTypes filterType, List<TMFilterCondition> conditions, int penalty)
        {
            if (conditions == null)
                throw new ArgumentNullException("conditions");
            if (penalty < 0 || penalty > 100)
                throw new ArgumentOutOfRangeException("penalty");

            FilterType = filterType;
            this.penalty = penalty;
            Conditions = conditions;
        }


        public TMFilter Clone()
        {
            List<TMFilterCondition> newConditions = new List<TMFilterCondition>();

            // A filter with null Conditions clones to one with an empty list, because the private
            // constructor rejects null.
            if (Conditions != null)
            foreach (TMFilterCondition tmFilterCondition in Conditions)
            {
                newConditions.Add(tmFilterCondition.Clone());
            }

            return new TMFilter(FilterType, newConditions, Penalty);
        }


        /// <summary>
        /// Two conditions rendering "A" and "B" give "A", the localized AND word and "B", separated
        /// by single spaces; an empty list gives an empty string.
        /// </summary>
        public string LocalizedFilterText
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                bool firstLoop = true;
                foreach (TMFilterCondition filterCondition in Conditions)
                {
                    if (!firstLoop)
                    {
                        sb.Append(" " + RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("TMFilter.AND") + " ");
                    }
                    else
                    {
                        firstLoop = false;
                    }

                    sb.Append(filterCondition.LocalizedFilterText);
                }

                return sb.ToString();
            }
        }


        #region ICompactSerializable Members

        /// <summary>
        /// Writes the TMFilterType and Penalty children first and then one TMFilterCondition
        /// element per condition, which is the layout ReadXml expects.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(TagName_Root);
            writer.WriteStartElement(TagName_FilterType);
            writer.WriteString(FilterType.ToString());
            writer.WriteEndElement();
            writer.WriteStartElement(TagName_Penalty);
            writer.WriteString(Penalty.ToString());
            writer.WriteEndElement();
            if (Conditions != null)
            {
                foreach (TMFilterCondition condition in Conditions)
                {
                    condition.WriteXml(writer);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Advances the reader until the TMFilter end tag and steps over unknown nodes. A missing
        /// Penalty leaves 0, and a missing filter type throws.
        /// </summary>
        public static TMFilter ReadXml(XmlReader reader)
        {
            TMFilterTypes? filterType = null;
            int penalty = 0;
            List<TMFilterCondition> conditions = new List<TMFilterCondition>();
            while (!(reader.Name == TagName_Root && reader.NodeType == XmlNodeType.EndElement))
            {
                if (reader.Name == TagName_FilterType && reader.NodeType == XmlNodeType.Element)
                {
                    // Steps onto the text node so that Value holds the element content.
                    reader.Read();
                    filterType = (TMFilterTypes)Enum.Parse(typeof(TMFilterTypes), reader.Value);
                }
                else if (reader.Name == TagName_Penalty && reader.NodeType == XmlNodeType.Element)
                {
                    reader.Read();
                    penalty = int.Parse(reader.Value);
                }
                else if (reader.Name == TMFilterCondition.TagName_Root && reader.NodeType == XmlNodeType.Element)
                {
                    // Moves past the condition's start tag; TMFilterCondition.ReadXml then reads
                    // up to its own end tag, which the Read below steps past.
                    reader.Read();
                    conditions.Add(TMFilterCondition.ReadXml(reader));
                }
                reader.Read();
            }
            if (filterType == null)
                throw new ApplicationException("Syntax error loading this object from xml.");
            return new TMFilter(filterType.Value, conditions, penalty);
        }

        /// <summary>
        /// The record order is flags, then penalty, then the conditions array only when flag 1 is
        /// set; the ByteBuffer constructor reads in the same order.
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, false, false);
            if (Conditions != null)
                helper.SetFlag(1);
            // Flag 2 marks Strict; when it is clear, the reader restores Soft.
            if (FilterType == TMFilterTypes.Strict)
                helper.SetFlag(2);

            helper.SaveFlags();
            buf.WriteCompactNumber(penalty);

            if (Conditions != null)
                buf.CompactSaveArray(Conditions, false);
        }

        /// <summary>
        /// With flag 1 clear, Conditions stays null.
        /// </summary>
        public TMFilter(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);
            penalty = buf.ReadCompactNumber();

            if (helper.IsFlagSet(2))
                FilterType = TMFilterTypes.Strict;
            else
                FilterType = TMFilterTypes.Soft;
            if (helper.IsFlagSet(1))
                Conditions = new List<TMFilterCondition>(
                        buf.CreateAndCompactLoadArray<TMFilterCondition>(false, delegate(ByteBuffer b) { return new TMFilterCondition(b); }));
            // When the helper reports skip bytes, the buffer is moved to the end of that region
            // before the constructor returns.
            if (helper.GetSkipBytes())
                helper.SkipToEndOfSkipRegion();
        }

        #endregion
    }
}
