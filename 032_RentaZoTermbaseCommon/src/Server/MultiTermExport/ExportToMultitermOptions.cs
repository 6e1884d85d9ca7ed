/*
 * Serializable options for a MultiTerm export: filter GUID, output language, metadata filter,
 * language list and two flags. An optional field mapping renames fields per metadata scope and
 * gives the strings written for forbidden true and false values. The mapping types keep their data
 * in readonly fields, which cannot be reassigned, though the dictionary and lists inside stay
 * mutable.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Termbase.Common.Server.MultiTermExport
{
    [Serializable]
    public class ExportToMultitermOptions
    {
        private Guid filterGuid;
        private string outputLang;
        private List<MetaFilterItem> metaFilter;
        private string[] languages;
        /// <summary>
        /// OptionalField lets older serialized streams without this field still deserialize; the
        /// field then takes false.
        /// </summary>
        [OptionalField]
        private bool omitRentazoMeta;
        [OptionalField]
        private bool underscorizePicklistValues;
        /// <summary>
        /// Streams written before this field existed deserialize it as null, so code reading
        /// FieldMapping must allow for no mapping.
        /// </summary>
        [OptionalField]
        private MultiTermExportMapping fieldMapping;

        public Guid FilterGuid
        {
            get => filterGuid;
            set => filterGuid = value;
        }

        public string OutputLang
        {
            get => outputLang;
            set => outputLang = value;
        }

        public List<MetaFilterItem> MetaFilter
        {
            get => metaFilter;
            set => metaFilter = value;
        }

        public string[] Languages
        {
            get => languages;
            set => languages = value;
        }

        public bool OmitRentazoMeta
        {
            get => omitRentazoMeta;
            set => omitRentazoMeta = value;
        }

        public bool UnderscorizePicklistValues
        {
            get => underscorizePicklistValues;
            set => underscorizePicklistValues = value;
        }

        public MultiTermExportMapping FieldMapping
        {
            get => fieldMapping;
            set => fieldMapping = value;
        }
    }

    [Serializable]
    public class MappedExportField
    {
        /// <summary>
        /// FieldName is the source field name, and MappedFieldName is the name used for it in the
        /// export.
        /// </summary>
        public readonly string FieldName;
        public readonly string MappedFieldName;

        public MappedExportField(string fieldName, string mappedFieldName)
        {
            this.FieldName = fieldName;
            this.MappedFieldName = mappedFieldName;
        }
    };

    [Serializable]
    public class MultiTermExportMapping
    {
        /// <summary>
        /// Keys are metadata scopes; each list pairs field names with their export names for that
        /// scope.
        /// </summary>
        public readonly Dictionary<TBMetaScope, List<MappedExportField>> MappedFields;
        /// <summary>
        /// ForbiddenTrueValue and ForbiddenFalseValue are the two strings supplied for the
        /// forbidden true and false values.
        /// </summary>
        public readonly string ForbiddenTrueValue;
        public readonly string ForbiddenFalseValue;

        public MultiTermExportMapping(
            Dictionary<TBMetaScope, List<MappedExportField>> mappedFields,
            string forbiddenTrueValue,
            string forbiddenFalseValue)
        {
            this.MappedFields = mappedFields;
            this.ForbiddenTrueValue = forbiddenTrueValue;
            this.ForbiddenFalseValue = forbiddenFalseValue;
        }
    };
}
