using System;
using System.Collections.Generic;

namespace RentaZo.DocConverterFramework.Sdk
{
  /// <summary>
  /// Simple pocket class that holds the listable and nonlistable converters
  /// retrieved by the ActivatorEngine.LoadConverterAssemblies.
  /// </summary>
  public class ConverterPool
  {
    public IDocumentConverter[] ListingConverters { get; private set; }
    public IDocumentConverter[] NonListingConverters { get; private set; }
    public ConverterPool(IDocumentConverter[] listings, IDocumentConverter[] nonlistings)
    {
      this.ListingConverters = new IDocumentConverter[listings.Length];
      listings.CopyTo(this.ListingConverters, 0);
      this.NonListingConverters = new IDocumentConverter[nonlistings.Length];
      nonlistings.CopyTo(this.NonListingConverters, 0);
    }
  }
}
