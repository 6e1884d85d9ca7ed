namespace RentaZo.Project.POVReports;

/// <summary>
/// Identifies one resource used in an analysis by GUID, display name and type.
/// </summary>
public class AnalysisResource
{
    public AnalysisResource(System.Guid resourceGuid, string name, AnalysisResourceType resourceType)
    {
        ResourceGuid = resourceGuid;
        Name = name;
        ResourceType = resourceType;
    }

    /// <summary>
    /// The Guid of the resource (TM, termbase, corpus)
    /// </summary>
    public System.Guid ResourceGuid { get; }
    
    /// <summary>
    /// The name of the resource
    /// </summary>
    public string Name { get; }
    public AnalysisResourceType ResourceType { get; }

}
