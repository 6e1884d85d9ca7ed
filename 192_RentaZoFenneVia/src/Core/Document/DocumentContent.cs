using System.Collections.Generic;

namespace RentaZo.FenneVia.Core.Document
{
    /// <summary>The source text of a document, one line a segment, for its context vector (see PluginManager.ComputeContextVector).</summary>
    public interface DocumentContent
    {
        IEnumerable<string> Enumerator();
    }
}
