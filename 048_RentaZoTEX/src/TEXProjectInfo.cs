namespace RentaZo.TEX
{
using System.Collections.Generic;

/// <summary>The term extraction sessions of a project, as saved in the project's TermExtract.xml
/// (TermExtractionSessionsManager reads and writes it).</summary>
public class TEXProjectInfo
{
    /// <summary>The saved sessions.</summary>
    public List<TEXSessionInfo> Sessions { get; set; } = new List<TEXSessionInfo>();
}
}
