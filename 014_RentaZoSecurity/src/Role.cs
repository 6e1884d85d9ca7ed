/*
 * Security roles, valued 0 to 7 in declaration order.
 */
namespace RentaZo.Security
{
    public enum Role
    {
        Admin,
        ProjectManager,
        Translator,
        Terminologist,
        MiroNexExternalUser,
        Everyone,
        Publisher,
        GroupPM
    }
}
