namespace RentaZo.ApplicationFramework
{
    /// <summary>
    /// Simple, file-based open-document parameter object passed
    /// to <see cref="RentaZo.ApplicationFramework.Document.OnOpenDocument(object)"/>.
    /// Child classes derived from <see cref="RentaZo.ApplicationFramework.Document"/> are advised to check
    /// that the type of the parameter passed to <c>OnOpenDocument</c> is known.
    /// </summary>
    public class BasicDocumentOpenParam : IDocumentOpenParam
    {
        private readonly string filePath;
        private readonly IDocumentEnvironment docEnvironment;

        public string FilePath
        {
            get
            {
                return this.filePath;
            }
        }
        protected IDocumentEnvironment DocumentEnvironment
        {
            get
            {
                return this.docEnvironment;
            }
        }

        /// <summary>
        /// The environment is exposed publicly only through the interface. The protected property
        /// serves derived parameter classes.
        /// </summary>
        IDocumentEnvironment IDocumentOpenParam.DocumentEnvironment
        {
            get
            {
                return this.docEnvironment;
            }
        }

        /// <summary>
        /// With a single argument the environment is null, so OpenDocument does not set one on the
        /// document.
        /// </summary>
        public BasicDocumentOpenParam(string filePath)
            : this(filePath, null)
        {
            this.filePath = filePath;
        }

        public BasicDocumentOpenParam(string filePath, IDocumentEnvironment documentEnvironment)
        {
            this.filePath = filePath;
            this.docEnvironment = documentEnvironment;
        }
    }
}
