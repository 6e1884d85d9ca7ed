/*
 * Imports one light resource entry from a handoff package into the current project.
 * ImportLightResource filters the entry through the settings, resolves its type name, reads the
 * file header from its stream, builds a package info from it and passes a context to a handler
 * from the factory. The handler's result is then added to the project for each object the handler
 * reports and, when new, recorded in ResourcesCreated. ResourceGuidChanges goes into the handler
 * context as the same instance and also translates assigned object ids here.
 */
namespace RentaZo.Project.HandoffDelivery.ResourceImporters.LightResource;

using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using ImportHandlers;

public class HandoffLightResourceImporter
{
    public required IJob ParentJob { private get; init; }
    public required IHandoffLightResourceSource LightResourceSource { private get; init; }
    public required IHandoffLightResourceFunctions LightResourceFunctions { private get; init; }
    public required IHandoffLightResourceProjectContext ProjectContext { private get; init; }
    public required ILightResourceImportHandlerFactory ImportHandlerFactory { private get; init; }
    public required IPackageLightResourceInfoFactory PackageLightResourceInfoFactory { private get; init; }
    public required ResourceImportSettings<object> LightResourceImportSettings { private get; init; }
    public required Dictionary<Guid, Guid> ResourceGuidChanges { private get; init; }
    /// <summary>
    /// Entries added here are two-element object arrays holding the type name and the ResourceInfo.
    /// </summary>
    public required List<object> ResourcesCreated { private get; init; }

    public void ImportLightResource(HandoffPackageInfo packageInfo, string mqresPath)
    {
        // Excluded entries, and entries whose type name cannot be resolved, are skipped with
        // nothing added to the project.
        if (!LightResourceImportSettings.ShouldImportResource(mqresPath))
            return;

        if (!LightResourceSource.TryGetLightResourceTypeName(mqresPath, out var resourceTypeName))
            return;

        // The stream is disposed when the method returns, which is after the handler has run.
        using var mqresStream = LightResourceSource.GetLightResourceMqresStream(mqresPath);
        var mqresHeader = LightResourceFunctions.GetImportFileHeader(resourceTypeName, mqresStream);
        var packageLightResourceInfo = PackageLightResourceInfoFactory.Create(packageInfo, resourceTypeName, mqresHeader);
        var importHandlerContext = new LightResourceImportHandlerContext
        {
            ParentJob = ParentJob,
            ProgressContext = ParentJob.JobInfo,
            LightResourceFunctions = LightResourceFunctions,
            LightResourceSource = LightResourceSource,
            ProjectInfo = ProjectContext.ProjectInfo,
            PackageLightResourceInfo = packageLightResourceInfo,
            LightResourceGuidMapping = ResourceGuidChanges,
            MqresPath = mqresPath,
            ResourceTypeName = resourceTypeName,
        };
        var importHandler = ImportHandlerFactory.Create(importHandlerContext);
        var importResult = importHandler.Import();
        var projectAssignments = importHandler.GetLightResourceProjectAssignments();
        AddLightResourceToProject(resourceTypeName, importResult.ResourceInfo, projectAssignments);
        ProcessLightResourceImportResult(resourceTypeName, importResult);
    }

    void AddLightResourceToProject(string resourceTypeName, ResourceInfo resourceInfo,
IReadOnlyCollection<LightResourceProjectAssignment> lightResourceAssignments)
    {
        foreach (var assignment in lightResourceAssignments)
            ProjectContext.AddLightResourceToProject(resourceTypeName, resourceInfo,
                GetObjectId(assignment.ObjectId));
    }

    void ProcessLightResourceImportResult(string resourceTypeName, ResourceImportResult<ResourceInfo> result)
    {
        if (result?.IsNewResource == true)
            ResourcesCreated.Add(new object[] { resourceTypeName, result.ResourceInfo });
    }

    string GetObjectId(string objectId)
    {
        // Ids that are not Guids, or Guids without an entry in ResourceGuidChanges, pass through
        // unchanged; a mapped Guid is returned as its replacement in the default hyphenated string
        // form.
        if (Guid.TryParse(objectId, out var objectIdGuid) &&
            ResourceGuidChanges.TryGetValue(objectIdGuid, out var mappedObjectIdGuid))
            return mappedObjectIdGuid.ToString();

        return objectId;
    }
}
