using RentaZo.Common;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;

namespace RentaZo.ReferenceDocuments
{
    /// <summary>
    /// Descriptor info and Corpus object in a container.
    /// </summary>
    class ContainerEntry
    {
        public CorpusInfo Descriptor;
        public Corpus CorpusObject;

        /// <summary>
        /// Invalid when Descriptor is null, Unloaded when no corpus object is loaded; IndexLoaded
        /// needs a corpus with at least one index loaded, otherwise StoreLoaded.
        /// </summary>
        public CorpusState State
        {
            get {
                if (Descriptor == null) {
                    return CorpusState.Invalid;
                } else if (CorpusObject == null) {
                    return CorpusState.Unloaded;
                } else if (CorpusObject.AnyIndexLoaded()) {
                    return CorpusState.IndexLoaded;
                } else {
                    return CorpusState.StoreLoaded;
                }
            }
        }
    }
}
