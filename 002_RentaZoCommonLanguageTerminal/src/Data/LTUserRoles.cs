/*
 * User roles; Viewer is 0, the default and the fallback for unparseable role text.
 */
namespace RentaZo.Common.LanguageTerminal.Data
{
    public enum LTUserRoles
    {
        Viewer = 0,
        Admin = 1,
        PrimaryAdmin = 2,
        ProjectManager = 3,
    }
}
