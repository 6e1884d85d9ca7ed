/*
 * Splits a reference like "w:CT_P" into a two-item array of namespace URI and local name,
 * resolving the prefix through SchemataCreator or using its target namespace when unprefixed.
 */
using System;

namespace RentaZo.DocConverters.OpenXML.SchemataCreator;

public class Common {
  public static string[] GetNS_Name(string reference) {
    var strArray = new string[2];
    if (reference.Contains(":")) {
      var prefix = reference.Substring(0, reference.IndexOf(':'));
      strArray[0] = SchemataCreator.Instance.GetNamespaseURI(prefix);
      strArray[1] = reference.Substring(reference.IndexOf(':') + 1);
    } else {
      strArray[0] = SchemataCreator.Instance.TargetNamespace;
      strArray[1] = reference;
    }
    return strArray;
  }
}
