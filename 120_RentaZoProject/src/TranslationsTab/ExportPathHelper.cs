/*
 * Decides whether a document's stored export path equals what the project folder export path rule
 * produces for a source file, which means the file was imported keeping its folder structure. The
 * given relative base is tried first. If that fails, a second base is found by walking the export
 * and source folders upward while their names match, and the rule is tried once more.
 */
using System.IO;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Project.ExportPath;

namespace RentaZo.Project.TranslationsTab;
using ExportPathRule = RentaZo.Project.ExportPath.ExportPathRule;

internal static class ExportPathHelper
{
    public static bool IsImportedWithFolderStructure(string sourcePathToImport, DocumentInfo docInfo, IProjectInfo projectInfo, string relativePathBase, ExportPathRule projectFolderExportPathRule)
    {
        // Removes at most one trailing backslash from the base.
        relativePathBase = (relativePathBase.EndsWith("\\") ? relativePathBase.Remove(relativePathBase.Length - 1) : relativePathBase);
        bool flag = MatchesWithFolderExportPath(docInfo.ExportPath, relativePathBase, projectInfo, sourcePathToImport, docInfo.TargetLangCode, projectFolderExportPathRule);
        if (!flag)
        {
            if (string.IsNullOrEmpty(docInfo.ExportPath))
            {
                return false;
            }
            string text = FindFirstDifferentBaseFolder(docInfo.ExportPath, sourcePathToImport);
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            flag = MatchesWithFolderExportPath(docInfo.ExportPath, text, projectInfo, sourcePathToImport, docInfo.TargetLangCode, projectFolderExportPathRule);
        }
        return flag;
    }

    private static bool MatchesWithFolderExportPath(string exportPath, string basePath, IProjectInfo projectInfo, string sourcePathToImport, string targetLangCode, ExportPathRule exportPathRule)
    {
        // The rule is evaluated without a validity check, and its result is compared
        // case-insensitively.
        exportPathRule.Evaluate(sourcePathToImport, null, basePath, out var result, projectInfo, checkValidity: false, new LanguagePair(projectInfo.SourceLangCode, targetLangCode));
        return result.Equals(exportPath, StringComparison.InvariantCultureIgnoreCase);
    }

    private static string FindFirstDifferentBaseFolder(string exportPath, string sourcePath)
    {
        // Returns null when both files are in the same folder, or when either side runs out of
        // parents. Example: export C:\out\a\b\f.txt and source D:\in\a\b\f.txt; b and a match, out
        // and in differ, so D:\in is returned. The names in the loop are compared
        // case-sensitively.
        DirectoryInfo directoryInfo = new FileInfo(exportPath).Directory;
        DirectoryInfo directoryInfo2 = new FileInfo(sourcePath).Directory;
        if (directoryInfo.FullName.Equals(directoryInfo2.FullName, StringComparison.InvariantCultureIgnoreCase))
        {
            return null;
        }
        while (directoryInfo != null && directoryInfo2 != null && directoryInfo.Name == directoryInfo2.Name)
        {
            directoryInfo = directoryInfo.Parent;
            directoryInfo2 = directoryInfo2.Parent;
        }
        return directoryInfo2?.FullName;
    }
}
