namespace RentaZo.Common
{
    /// <summary>
    /// Map for exception message sources, as used together with the ManualDialogText framework.
    /// They strings that map exception types to these names are present in ManualDialog.xml, used by Logger only.
    /// </summary>
    public enum ExceptionMessageSources
    {
        /// <summary>
        /// Sign to give exception messages as the dialog's manual texts define them 
        /// to be.
        /// To be used if an exception shall be wrapped in an AffabilityWallException
        /// to get a well-documented fault on the client side.
        /// </summary>
        ManualDialogTexts = 0,
        /// <summary>
        /// Sign to give exception messages as the Tricky recources define them to be.
        /// To be used if an exception shall be wrapped in an AffabilityWallException
        /// to get a well-documented fault on the client side.
        /// </summary>
        Tricky = 1,
        /// <summary>
        /// Sign to give exception messages as the ResFx dialogs define them to be.
        /// To be used if an exception shall be wrapped in an AffabilityWallException
        /// to get a well-documented fault on the client side.
        /// </summary>
        ResFx = 2
    }
}
