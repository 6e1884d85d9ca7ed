using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.DocConverters.OpenXML.Common;

namespace RentaZo.DocConverters.DOCX
{
    /// <summary>A style of styles.xml (no part held it; written from the DOCX converter's calls).</summary>
    public class Style
    {
        private readonly List<string> aliases = new List<string>();

        public string StyleID { get; set; }
        public string Name { get; set; }
        public StyleType Type { get; set; } = StyleType.Paragrapgh;
        public string BasedOn { get; set; } = string.Empty;
        public string Link { get; set; }
        public bool IsDefault { get; set; }
        public OnOffType DefaultsOn { get; set; } = OnOffType.Undetermined;
        public PPr PPr { get; set; } = new PPr();
        public RPr RPr { get; set; } = new RPr();
        public IEnumerable<string> Aliases => aliases;

        /// <summary>One slot per conditional part (w:tblStylePr) of a table style, filled as they are read.</summary>
        public Dictionary<TableStyleTypeEnum, TableStyleProperty> TableStylePropertyDictionary { get; } =
            Enum.GetValues(typeof(TableStyleTypeEnum)).Cast<TableStyleTypeEnum>().Where(t => t != TableStyleTypeEnum.Undetermined)
                .Distinct().ToDictionary(t => t, t => (TableStyleProperty)null);

        /// <summary>w:aliases holds a comma separated list.</summary>
        public void AddAlias(string alias) => aliases.AddRange(alias.Split(',').Select(a => a.Trim()));
    }
}
