using System;
using System.Linq;

namespace RentaZo.CP.Connectors.Interfaces
{
    /// <summary>
    /// The standard export path rule placeholders.
    /// </summary>
    public class ExportRuleToken : ConnectorExportRuleToken
    {
        public enum ExportRuleTokenType
        {
            RootFolderUrl,
            RelativePath,
            OrigFileName,
            OrigFileExt
        }

        public ExportRuleToken(ExportRuleTokenType type)
        {
            Name = type.ToString();
        }

        public static ConnectorExportRuleToken[] GetAllTokens()
        {
            return Enum.GetValues(typeof(ExportRuleTokenType)).Cast<ExportRuleTokenType>()
                .Select(t => (ConnectorExportRuleToken)new ExportRuleToken(t)).ToArray();
        }
    }
}
