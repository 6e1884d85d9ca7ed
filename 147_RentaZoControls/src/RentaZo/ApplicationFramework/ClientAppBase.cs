using RentaZo.Common;

namespace RentaZo.ApplicationFramework
{
    /// <summary>
    /// Abstracts the client application core functionality, such as the instance management and
    /// the document type manager.
    /// </summary>
    public abstract class ClientAppBase {
        /// <summary>
        /// Set once through SetInstance; constructing an object does not register it.
        /// </summary>
        private static ClientAppBase instance;

        readonly DocTypeManager docTypeManager;

        /// <summary>
        /// Gets the client application singleton instance.
        /// </summary>
        public static ClientAppBase Instance
        {
            get
            {
                if (instance == null) {
                    // Accessing this before SetInstance is a programming error, so it throws
                    // rather than returning null.
                    throw new System.Exception("The application singleton instance can be accessed only after creating the instance.");
                }
                return instance;
            }
        }

        /// <summary>
        /// Sets the client application singleton instance. It shall be done once during the
        /// application lifetime.
        /// </summary>
        public static void SetInstance(ClientAppBase app) {
            // A second call throws instead of replacing the instance, even when passed the same
            // object.
            if (instance != null) {
                throw new System.Exception("The application singleton instance already exists.");
            }
            instance = app;
        }

        public static bool IsInstanceSet()
        {
            return instance != null;
        }

        /// <summary>
        /// Creates the specialized <see cref="DocTypeManager"/> that manages multiple document types.
        /// Called on initialization.
        /// </summary>
        protected abstract DocTypeManager CreateDocTypeManager();

        public ClientAppBase()
        {
            // An abstract method called from the base constructor runs before the derived
            // constructor body, so derived fields are not yet initialised when
            // CreateDocTypeManager runs.
            docTypeManager = CreateDocTypeManager();
        }

        /// <summary>
        /// Gets the specialized application document type manager.
        /// </summary>
        public DocTypeManager DocTypeManager {
            [System.Diagnostics.DebuggerStepThrough]
            get { return docTypeManager; }
        }
    }
}
