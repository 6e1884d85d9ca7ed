/*
 * Holds one meta field definition: its name, kind, value type, optional level, optional picklist
 * values and its index in the XCS. The constructor lets a level appear only on Descrip definitions
 * and a value list only on single or multiple picklists. AddMetaLevel later widens the level by
 * combining flags, and IsTheSameWithDifferentName finds two definitions that match in every
 * respect but their name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase
{
    public class XCSMetaDefinition
    {
        private string name;
        private MetaDefinitionType definitionType;
        private MetaValueType valueType;
        private MetaValueLevel? metaLevel;
        private List<string> values;
        private int indexInXCS;

        public XCSMetaDefinition(string name, MetaDefinitionType definitionType, MetaValueType valueType, MetaValueLevel? metaLevel, List<string> values, int indexInXCS)
        {
            // A non-Descrip definition therefore starts with a null MetaLevel, though AddMetaLevel
            // can still set one later.
            if (definitionType != MetaDefinitionType.Descrip && metaLevel.HasValue)
                throw new ApplicationException("The value of definitionType is not MetaDefinitionType.Descrip, but metaLevel is not null.");
            if (valueType != MetaValueType.SinglePicklist && valueType != MetaValueType.MultiplePicklist && values != null)
                throw new ApplicationException("The value of valueType is not MetaValueType.SinglePicklist and not MetaValueType.MultiplePicklist, but values is not null.");
            this.name = name;
            this.definitionType = definitionType;
            this.valueType = valueType;
            this.metaLevel = metaLevel;
            this.values = values;
            this.indexInXCS = indexInXCS;
        }

        public string Name
        {
            get { return name; }
        }

        public MetaDefinitionType DefinitionType
        {
            get { return definitionType; }
        }

        public MetaValueType ValueType
        {
            get { return valueType; }
        }

        public MetaValueLevel? MetaLevel
        {
            get { return metaLevel; }
        }

        public List<string> Values
        {
            get { return values; }
        }

        public int IndexInXCS
        {
            get { return indexInXCS; }
        }

        public bool IsRequired { get; set; }

        public string Description { get; set; }

        public TBPolymorphicValue DefaultValue { get; set; }

        public void AddMetaLevel(MetaValueLevel metaLevel)
        {
            if (this.metaLevel.HasValue)
                this.metaLevel = this.metaLevel.Value | metaLevel;
            else
                this.metaLevel = metaLevel;
        }

        public bool IsTheSameWithDifferentName(XCSMetaDefinition other)
        {
            // Equal names return false, so a definition never matches itself here; nullable levels
            // compare equal when both are null.
            return this.name != other.name &&
                this.definitionType.Equals(other.definitionType) &&
                this.valueType.Equals(other.valueType) &&
                this.metaLevel.Equals(other.metaLevel) &&
                this.valuesIsTheSame(other);
        }

        private bool valuesIsTheSame(XCSMetaDefinition other)
        {
            // Two null lists count as equal, while one null and one non-null count as different.
            if (this.values == null && other.values == null)
                return true;
            if (this.values != null && other.values == null)
                return false;
            if (this.values == null && other.values != null)
                return false;
            if (this.values.Count != other.values.Count)
                return false;
            // Order is ignored: [a, b] against [b, a] finds 2 matches out of 2 and gives true.
            int cnt = 0;
            foreach (var v in this.values)
            {
                if (other.values.Contains(v))
                    cnt++;
            }
            return cnt == this.values.Count;
        }
    }
}
