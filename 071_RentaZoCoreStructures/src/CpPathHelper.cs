/*
 * Builds and splits content paths of the form importPath ':' version. Splitting always happens at
 * the last colon, so earlier colons stay in the import path.
 */
namespace RentaZo.CoreStructures
{
  public static class CpPathHelper
  {
    //path = contentID + ':' + version
    public const char ContentIdSeparator = ':';
    
    public static string GetImportPath(string contentId, string version)
    {
      return contentId + ContentIdSeparator + version;
    }

    public static string GetImportPathWithoutVersion(string importPath)
    {
      if (string.IsNullOrWhiteSpace(importPath)) return null; // importPath itself may be null

      // Note: root has "C:\:" for contentId because it also uses path-based composition... (and it is invalid for this function)
      var versionSeparatorPos = importPath.LastIndexOf(ContentIdSeparator);
      // A colon at index 0 or 1, such as a drive letter's, is not taken as the version separator.
      // So "C:\docs" comes back whole, while "docs/a.xml:3" gives "docs/a.xml".
      if (versionSeparatorPos != -1 && versionSeparatorPos > 1)
      {
        return importPath.Substring(0, versionSeparatorPos);
      }
      return importPath;
    }

    public static void GetImportPathAndVersion(string contentId, out string importPath, out string version)
    {
      var versionSeparatorPos = contentId.LastIndexOf(ContentIdSeparator);
      // contentId must not be null. The method throws when there is no separator or when nothing
      // follows it.
      if (versionSeparatorPos == -1)
      {
        throw new System.Exception("The content id does not contain the expected separator. ContentId: '" + contentId + "'");
      }
      if (versionSeparatorPos == contentId.Length - 1)
      {
        throw new System.Exception("The content version is empty. ContentId: '" + contentId + "'");
      }

      importPath = contentId.Substring(0, versionSeparatorPos);
      version = contentId.Substring(versionSeparatorPos + 1);
    }

    public static bool TryGetImportPathAndVersion(string contentId, out string importPath, out string version)
    {
      // Returns false instead of throwing. It also rejects a drive colon followed by a backslash,
      // as in "C:\docs", while "C:\:1" still splits into "C:\" and "1".
      var versionSeparatorPos = contentId.LastIndexOf(ContentIdSeparator);

      // Note: C:\:1 is valid format for Root
      if (versionSeparatorPos == -1 || versionSeparatorPos == contentId.Length - 1 || (versionSeparatorPos == 1 && contentId[versionSeparatorPos + 1] == '\\')) // invalid format
      {
        importPath = null;
        version = null;
        return false;
      }

      importPath = contentId.Substring(0, versionSeparatorPos);
      version = contentId.Substring(versionSeparatorPos + 1);
      return true;
    }
  }
}
