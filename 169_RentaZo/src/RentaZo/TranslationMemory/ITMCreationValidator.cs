namespace RentaZo.TranslationMemory
{
    /// <summary>
    /// Used for ServerProject tasks that (might) create new classic TMs.
    /// Tells the task whether it may or may not create classic TMs for the server project.
    /// </summary>
    public interface ITMCreationValidator
    {
        /// <summary>
        /// Returning false means the task must not create classic TMs for the server project.
        /// </summary>
        bool IsClassicTMCreationAllowed();
    }
}
