/*
 * Request record pairing a TBGlobalInfo with CreateAndPublishParams; the parameterless constructor
 * leaves both null.
 */
namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;

using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server;

public record CreateAndPublish_REQUEST(
    TBGlobalInfo info,
    CreateAndPublishParams param)
{
    public CreateAndPublish_REQUEST() : this(null, null)
    {
    }
}
