/*
 * Pairs a markup name with the regular expression that matches it, plus two optional attribute
 * patterns that callers set after construction.
 */
using System.Text.RegularExpressions;
using ICSharpCode.SharpZipLib.Zip;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.StarTransit
{
  class TransitMarkup
  {
    public string MarkupName;
    public Regex Regex;
    public Regex TranslatableAttrMatch;
        public Regex TranslatableAttrMatchExplicitEnd;
    
    /// <summary>
    /// Only the name and main pattern are set here; both attribute patterns stay null until
    /// assigned.
    /// </summary>
    public TransitMarkup(string markupName, Regex regex)
    {
      MarkupName = markupName;
      Regex = regex;
    }

  }

}
