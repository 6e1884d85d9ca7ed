/*
 * A fixed allow list for child tags that appear under certain parent types even though the schemas
 * do not allow them there.
 */
namespace RentaZo.DocConverters.OpenXML.SchemataCreator;

internal class KnownSchemaViolationsHelper {
  /// <summary>
  /// Returns true only for four fixed combinations of parent namespace, bare parent type name,
  /// child namespace and child tag, and false for everything else. The type is compared without any
  /// namespace prefix. For example, math CT_R with a wordprocessingml ins or del child matches.
  /// </summary>
  public static bool IsKnownSchemaViolation(
    string parentNs,
    string type,
    string actNs,
    string actTag) {
    if (parentNs == "http://schemas.openxmlformats.org/officeDocument/2006/math" &&
        type == "CT_R" &&
        actNs == "http://schemas.openxmlformats.org/wordprocessingml/2006/main" &&
        (actTag == "ins" || actTag == "del"))
      return true;
    if (parentNs == "http://schemas.openxmlformats.org/spreadsheetml/2006/main" &&
        type == "CT_ObjectAnchor" &&
        actNs == "http://schemas.openxmlformats.org/spreadsheetml/2006/main" &&
        (actTag == "from" || actTag == "to"))
      return true;
    if (parentNs == "http://schemas.microsoft.com/office/drawing/2010/main" &&
        type == "CT_TextMath" &&
        actNs == "http://schemas.openxmlformats.org/officeDocument/2006/math" &&
        (actTag == "oMathPara" || actTag == "oMath"))
      return true;
    // The last case also covers two parent types, CT_CtrlPr and CT_R, both in the math namespace.
    return parentNs == "http://schemas.openxmlformats.org/officeDocument/2006/math" &&
           (type == "CT_CtrlPr" || type == "CT_R") &&
           actNs == "http://schemas.openxmlformats.org/drawingml/2006/main" &&
           actTag == "rPr";
  }
}
