/*
 * Names the placeholders for an auto-archive location: project name, client, domain and subject,
 * language codes in two- or three-letter form, and date and time parts.
 */
using RentaZo.Common;
using System.Xml.Serialization;

namespace RentaZo.Networking.Common.ServerConfig.AutoArchiveProject
{
    public enum ArchiveLocationPlaceholderType
    {
        ProjectName,
        Project,
        Client,
        Domain,
        Subject,
        SrcLangIso2,
        SrcLangIso3,
        TrgLangListIso2,
        TrgLangListIso3,
        Year,
        TwoDigitYear,
        Month,
        Day,
        Hour,
        Minute
    }
}
