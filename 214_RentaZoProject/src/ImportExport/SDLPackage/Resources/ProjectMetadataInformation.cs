/*
 * Immutable record of five project metadata strings, held as given.
 */
namespace RentaZo.Project.ImportExport.SDLPackage.Resources
{
    public record ProjectMetadataInformation(string Description, string Domain, string ClientID, string ProjectID, string Subject);
}
