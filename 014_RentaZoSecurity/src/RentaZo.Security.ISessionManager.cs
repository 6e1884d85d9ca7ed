/*
 * Contract that sets the session context to a given session key.
 */
namespace RentaZo.Security
{
    public interface ISessionManager
    {
        void SetSessionContext(SessionKey sessionID);
    }
}
