/*
 * Writes an XLIFF document piece by piece through one XmlTextWriter: the file tag, header, rows,
 * skeleton and preview. Write-only setters choose whether the skeleton, the preview and the minor
 * version store go in. GetPolicyForMajorVersion hands back a policy for a single major version.
 */
using System.Xml;

namespace RentaZo.CoreStructures
{
    public interface IXliffExportPolicy
    {
        void OpenFileTag(XmlTextWriter xliff);
        void WriteHeader(XmlTextWriter xliff);
        string NamespaceURI { get; }

        void WriteRows(XmlTextWriter xliff);
        void WriteSkeleton(XmlTextWriter xml);
        void WritePreview(XmlTextWriter xml);

        int AvailableMajorVersions { get; }

        IXliffExportPolicy GetPolicyForMajorVersion(int vernum);

        bool IncludeSkeleton { set; }
        bool IncludePreview { set; }
        bool ExportMinorVersionStore { set; }
    }
}
