namespace RentaZo.Application
{
    /// <summary>
    /// The outcome of RentaZoApp.CheckExistingLocalCopyProjects: what to do when a server project
    /// is to be checked out that may already have local copies.
    /// </summary>
    public enum ExistingLocalCopyOptions
    {
        Cancel,
        /// <summary>The same outcome as Cancel, under the name the URL parser tests.</summary>
        AnyOutcomeWillCancelTheProcess = Cancel,
        OpenExisting,
        CheckoutNew_NoProjectExists,
        CheckoutNew_ProjectExistsButUserWantsCheckout
    }
}
