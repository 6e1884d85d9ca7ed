/*
 * Request record holding a user Sid and a throwIfNotFound flag; the empty constructor sets a
 * default Sid and false.
 */
using RentaZo.Networking.Common.Security;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.Security
{
    public record DeleteUser_REQUEST(Sid sid, bool throwIfNotFound)
    {
        public DeleteUser_REQUEST() : this(default, false) { }
    }

}
