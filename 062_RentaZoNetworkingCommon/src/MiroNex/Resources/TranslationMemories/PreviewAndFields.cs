/*
 * Carries CSV import column fields together with preview rows; the field array has the same type
 * as CsvImportConfiguration.Fields and the rows the same shape as CsvImportClientData.Preview.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories
{
    [DataContract]
    public class PreviewAndFields
    {
        [DataMember]
        public readonly ImportTypeInstance[] Fields;
        [DataMember]
        public readonly List<List<String>> Rows;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="fields">Input columns.</param>
        /// <param name="rows">Rows.</param>
        public PreviewAndFields(ImportTypeInstance[] fields, List<List<String>> rows)
        {
            // Stores the caller's array and list references as given.
            Fields = fields;
            Rows = rows;
        }
    }
}
