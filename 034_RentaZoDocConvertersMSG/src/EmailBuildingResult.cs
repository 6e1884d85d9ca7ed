using Aspose.Email;

namespace RentaZo.DocConverters.MSG
{
    /// <summary>
    /// A class that stores the built mail message object and the new body content for the email message.
    /// </summary>
    internal class EmailBuildingResult
    {
        /// <summary>
        /// Mail message that has the new body content.
        /// </summary>
        public MailMessage MailMessage { get; set; }

        /// <summary>
        /// New body content generated from an XLIFF file.
        /// </summary>
        public string NewBody { get; set; }
    }
}
