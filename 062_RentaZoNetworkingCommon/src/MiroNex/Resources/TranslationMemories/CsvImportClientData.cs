using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Resources.Shared;

namespace RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories
{
    /// <summary>
    /// Basic import data for a CSV/Txt file. Will be sent to the client.
    /// </summary>
    [DataContract]
    public class CsvImportClientData
    {
        /// <summary>
        /// What encodings (and subtype info) the server can use.
        /// </summary>
        [DataMember]
        public readonly EncodingObject[] SupportedEncodings;
        /// <summary>
        /// Default configuration options.
        /// </summary>
        [DataMember]
        public readonly CsvImportConfiguration DefaultConfiguration;
        /// <summary>
        /// Default file content.
        /// </summary>
        [DataMember]
        public readonly List<List<String>> Preview;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="supportedEncodings">Encodings the server can use.</param>
        /// <param name="defaultConfiguration">Default configuration.</param>
        /// <param name="preview">Preview rows of the file.</param>
        public CsvImportClientData(EncodingObject[] supportedEncodings, 
            CsvImportConfiguration defaultConfiguration, 
            List<List<String>> preview)
        {
            // Preview holds one inner list per row and one string per column.
            SupportedEncodings = supportedEncodings;
            DefaultConfiguration = defaultConfiguration;
            Preview = preview;
        }
    }
}
