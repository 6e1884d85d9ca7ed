/*
 * Pairs a document name with a language short name; the constructor sets both and public setters
 * keep them writable.
 */
namespace RentaZo.Project.ServerProject {
	using RentaZo.Project.ServerProject.PublishProject;
    
    
    /// <summary>
    /// An error of completeness in a server project
    /// </summary>
    public class ServerProjectCompletenessError
    {
        
        public string DocumentName { get; set; }
        
        public string LanguageShortName { get; set; }
        
        /// <summary>
        /// Stores both arguments as given, without checks, so either may be null.
        /// </summary>
        public ServerProjectCompletenessError(string documentName, string languageShortName)
        {
            this.DocumentName = documentName;
            this.LanguageShortName = languageShortName;
        }
    }
}
