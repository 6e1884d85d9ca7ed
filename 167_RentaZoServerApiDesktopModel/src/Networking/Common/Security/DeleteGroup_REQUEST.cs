/*
 * Request record pairing a group Sid with a deactivateOnly flag; the empty constructor sets a
 * default Sid and false.
 */
using RentaZo.Networking.Common.Security;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.Security
{
    public record DeleteGroup_REQUEST(Sid sid, bool deactivateOnly)
    {
        public DeleteGroup_REQUEST() : this(default, false) { }
    }

}
