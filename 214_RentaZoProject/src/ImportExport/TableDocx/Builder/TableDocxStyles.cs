/*
 * Style names the export creates, such as "mq:de" for the language code "de".
 */
namespace RentaZo.Project.ImportExport.TableDocx.Builder;

internal static class TableDocxStyles
{
    public static string ParagraphStyleName(string langCode) => "mq:" + langCode;

    public static readonly string InternalTagStyleName = "mqInternal";
}
