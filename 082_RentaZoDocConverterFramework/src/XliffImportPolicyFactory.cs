/*
 * Builds an XLIFF import policy from a policy URI string. Each supported URI maps to a policy type
 * named by an assembly-qualified string, which ConstructionHelper instantiates with the given
 * IProgressContext as its only constructor argument. The result is cast to IXliffImportPolicy, and
 * any other URI raises an exception.
 */
using System;
using RentaZo.Common;
using RentaZo.Common.Utils;
using Bridarix.Utils;

namespace RentaZo.DocConverterFramework
{
  /// <summary>
  /// Factory class for creating IXliffImportPolicy implementations by their transport policy type.
  /// </summary>
  internal class XliffImportPolicyFactory
  {
    /// <summary>
    /// Creates an import policy by the given RentaZo Xliff URI.
    /// </summary>
    public static IXliffImportPolicy CreatePolicyForURI(string rentazoXliffUri, IProgressContext progressContext)
    {
      // The match is exact and case-sensitive; a URI with a different case or a suffix falls
      // through to the default case.
      switch (rentazoXliffUri)
      {
        case "MQXliff":
          // If the constructed type does not implement IXliffImportPolicy, this cast throws
          // InvalidCastException.
          return (IXliffImportPolicy)ConstructionHelper.ConstructObject("RentaZo.Translation.XliffImportPolicy, RentaZo.Translation", new Type[] { typeof(IProgressContext) }, new object[] { progressContext });

        case "MQXliff-AlignmentRefDoc":
          return (IXliffImportPolicy)ConstructionHelper.ConstructObject("RentaZo.ReferenceDocuments.Transport.AlignmentRefDocXliffImportPolicy, RentaZo.ReferenceDocuments", new Type[] { typeof(IProgressContext) }, new object[] { progressContext });

        case "MQXliff-BiLingRefDoc":
          return (IXliffImportPolicy)ConstructionHelper.ConstructObject("RentaZo.ReferenceDocuments.Transport.BilingualRefDocXliffImportPolicy, RentaZo.ReferenceDocuments", new Type[] { typeof(IProgressContext) }, new object[] { progressContext });

        case "MQXliff-MonoLingRefDoc":
          return (IXliffImportPolicy)ConstructionHelper.ConstructObject("RentaZo.ReferenceDocuments.Transport.MonolingRefDocXliffImportPolicy, RentaZo.ReferenceDocuments", new Type[] { typeof(IProgressContext) }, new object[] { progressContext });

        case "MQXliff-BinaryRefDoc":
          return (IXliffImportPolicy)ConstructionHelper.ConstructObject("RentaZo.ReferenceDocuments.Transport.BinaryRefDocXliffImportPolicy, RentaZo.ReferenceDocuments", new Type[] { typeof(IProgressContext) }, new object[] { progressContext });

        default:
          throw new Exception("This policy is not supported.");
      }
    }

    /// <summary>
    /// Instances hold no state, because all the work is done in the static method.
    /// </summary>
    public XliffImportPolicyFactory()
    {
    }

  }
}
