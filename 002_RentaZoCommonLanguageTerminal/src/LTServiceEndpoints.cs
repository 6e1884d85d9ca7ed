/*
 * Endpoints whose addresses are looked up at runtime; CasHelper.CasUrl resolves CAS_TICKETSTORE
 * through LTUrlRepository. Each value is numbered explicitly from 0 to 16, so reordering the
 * members keeps their numbers.
 */
namespace RentaZo.Common.LanguageTerminal
{
    public enum LTServiceEndpoints
    {
        CAS_TICKETSTORE = 0,
        CLIENT_BACKUP = 1,
        CLIENT_INDESIGN = 2,
        CLIENT_PROJECT = 3,
        CLIENT_TMTB = 4,
        CLIENT_USER = 5,
        CONTENT = 6,
        CONTENT_AUTH = 7,
        LT_AUTH = 8,
        SERVER_CAS_LOGOUT = 9,
        SERVER_CAS_SERVICEVALIDATE = 10,
        SERVER_MQS = 11,
        SERVER_PROJECT = 12,
        SERVER_SYNC = 13,
        SERVER_USERADMIN = 14,
        SERVER_USERSYNC = 15,
        TOKEN_REFRESH = 16,
    }
}
