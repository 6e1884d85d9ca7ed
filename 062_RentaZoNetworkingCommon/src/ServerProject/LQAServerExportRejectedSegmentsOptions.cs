using System;
using System.Runtime.Serialization;
using RentaZo.Common;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// The export options used by LQA Server.
    /// </summary>
    [ Serializable() ]
    public class LQAServerExportRejectedSegmentsOptions
    {
        /// <summary>
        /// OptionalField lets streams written before this field existed deserialize; in that case
        /// the constructor does not run, so the field stays false rather than true.
        /// </summary>
        [OptionalField]
        public bool SerializeResult;

        /// <summary>
        /// Gets or sets the actual export mode that will be used during export.
        /// </summary>
        /// <value>The actual export mode.</value>
        public ExportReportMode ActualExportMode { get; set; }

        /// <summary>
        /// Gets or sets the actual export format that will be used during export.
        /// </summary>
        /// <value>The actual export format.</value>
        public ExportReportFormat ActualExportFormat { get; set; }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="LQAServerExportRejectedSegmentsOptions"/> class.
        /// </summary>
        public LQAServerExportRejectedSegmentsOptions()
        {
            // New instances ask for the result to be serialized by default.
            SerializeResult = true;
        }
    }
}
