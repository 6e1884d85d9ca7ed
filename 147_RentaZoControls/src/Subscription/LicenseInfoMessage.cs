namespace RentaZo.Controls.Subscription
{
    /// <summary>
    /// associated a license info message label with its content
    /// </summary>
    public class LicenseInfoMessage
    {
        /// <summary>
        /// the info message
        /// </summary>
        public string LicenseKind { get; set; }

        /// <summary>
        /// the message placed before the content
        /// </summary>
        public string LicenseInfoLabel { get; set; }

        /// <summary>
        /// the additional message text
        /// </summary>
        public string LicenseInfoContent { get; set; }

        /// <summary>
        /// true, If the message need to be shown with a hightlited style
        /// </summary>
        public bool IsInError { get; set; }

        /// <summary>
        /// true, If the LicensesKind has value 
        /// </summary>
        public bool ShowAnyInfo => LicenseKind != null;
    }
}
