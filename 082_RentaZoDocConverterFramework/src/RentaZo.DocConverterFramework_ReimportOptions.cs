using System.Collections.Generic;

namespace RentaZo.DocConverterFramework
{
  /// <summary>
  /// Options for resolving a document reimport situation.
  /// </summary>
  public class ReimportOptions
  {
    /// <summary>
    /// Documents to consider during reimport.
    /// </summary>
    public readonly List<DocumentReimportInfo> DocumentReimportInfo;

    /// <summary>
    /// Constructor.
    ///</summary>
    public ReimportOptions(List<DocumentReimportInfo> documentReimportInfo)
    {
      // The list is stored by reference, so later changes by the caller are visible through this
      // field.
      this.DocumentReimportInfo = documentReimportInfo;
    }
  }
}
