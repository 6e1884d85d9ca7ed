namespace RentaZo.MonolingualReview
{
    /// <summary>
    /// What a review document asks of the application that hosts its project (120's MonoLingReviewAppService).
    /// </summary>
    public interface IMRAppService
    {
        /// <summary>
        /// Writes the reviewed text back into the project's translation document and closes the session.
        /// </summary>
        void ApplyReviewAndCloseSession(MonolingReviewDocument monolingReviewDocument);
    }
}
