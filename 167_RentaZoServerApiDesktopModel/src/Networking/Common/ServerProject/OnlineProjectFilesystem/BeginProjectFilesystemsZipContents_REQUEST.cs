/*
 * Wraps one array of zip content items; the parameterless constructor leaves it null.
 */
namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject.OnlineProjectFilesystem;

using RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem;

public record BeginProjectFilesystemsZipContents_REQUEST(
    ProjectFilesystemZipContent[] contentToZip
)
{
    /// <summary>
    /// The cast selects the array constructor, because a bare null would also match the record's
    /// copy constructor and be ambiguous.
    /// </summary>
    public BeginProjectFilesystemsZipContents_REQUEST() : this((ProjectFilesystemZipContent[])null)
    {
    }
}
