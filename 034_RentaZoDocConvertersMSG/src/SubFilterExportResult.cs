using System.Collections.Generic;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MSG
{
    /// <summary>
    /// A helper class for the result of the subfilter export method.
    /// </summary>
    internal class SubFilterExportResult
    {
        /// <summary>
        /// List of the actual target texts.
        /// </summary>
        public List<SectionExportResult> TargetTexts { get; set; } = new List<SectionExportResult>();
        /// <summary>
        /// Number of email parts in the email that has the first xliff file as source.
        /// </summary>
        public int EmailPartCount { get; set; }

        /// <summary>
        /// List of enclosing labels of email thread parts.
        /// </summary>
        public List<EmailPartEnclosingLabels> ThreadLabels { get; set; } = new List<EmailPartEnclosingLabels>();
    }

    /// <summary>
    /// A helper class with the first and last labels of an email thread part.
    /// </summary>
    internal class EmailPartEnclosingLabels
    {
        /// <summary>
        /// First label.
        /// </summary>
        public int FirstLabel { get; set; }
        /// <summary>
        /// Last label.
        /// </summary>
        public int LastLabel { get; set; }
    }
}
