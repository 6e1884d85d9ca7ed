/*
 * Maps roles one-to-one between the two role enumerations for Translator and the two reviewer
 * roles, sending every other value to Unknown in both directions. It also turns a role filter mask
 * into an array of the roles that the mask hides, using RoleMask.IsRoleVisible for each role.
 */
namespace NGTM.Model.Extensions
{
    public static class RolesExtensions
    {
        /// <summary>
        /// Compared for exact equality only, and a mask equal to it yields null instead of a role
        /// array.
        /// </summary>
        private const ulong RoleMaskAll = 0x7F00000000000000UL;

        /// <summary>
        /// A role with no case maps to Unknown, so it cannot be told apart from Unknown after a
        /// round trip through ToRentaZoRoles.
        /// </summary>
        public static Roles ToNGTMRoles(
            this RentaZo.CoreStructures.Roles role)
        {
            switch (role)
            {
                case RentaZo.CoreStructures.Roles.Translator:
                    return Roles.Translator;
                case RentaZo.CoreStructures.Roles.Reviewer1:
                    return Roles.MT_Reviewer1;
                case RentaZo.CoreStructures.Roles.Reviewer2:
                    return Roles.MT_Reviewer2;
                default:
                    return Roles.Unknown;
            }
        }

        public static RentaZo.CoreStructures.Roles ToRentaZoRoles(
            this Roles role)
        {
            switch (role)
            {
                case Roles.Translator:
                    return RentaZo.CoreStructures.Roles.Translator;
                case Roles.MT_Reviewer1:
                    return RentaZo.CoreStructures.Roles.Reviewer1;
                case Roles.MT_Reviewer2:
                    return RentaZo.CoreStructures.Roles.Reviewer2;
                default:
                    return RentaZo.CoreStructures.Roles.Unknown;
            }
        }

        /// <summary>
        /// A role is added when IsRoleVisible returns false for it, so the array lists the hidden
        /// roles. Example: a mask under which only Reviewer2 is not visible gives [MT_Reviewer2].
        /// </summary>
        public static Roles[] RoleFilterMaskToNGTMRoleArray(
            this ulong RoleFilterMask)
        {
            if (RoleFilterMask == RoleMaskAll)
            {
                return null;
            }
            var resultList = new System.Collections.Generic.List<Roles>();
            if (!RentaZo.CoreStructures.RoleMask.IsRoleVisible(RoleFilterMask, RentaZo.CoreStructures.Roles.Translator))
            {
                resultList.Add(Roles.Translator);
            }
            if (!RentaZo.CoreStructures.RoleMask.IsRoleVisible(RoleFilterMask, RentaZo.CoreStructures.Roles.Reviewer1))
            {
                resultList.Add(Roles.MT_Reviewer1);
            }
            if (!RentaZo.CoreStructures.RoleMask.IsRoleVisible(RoleFilterMask, RentaZo.CoreStructures.Roles.Reviewer2))
            {
                resultList.Add(Roles.MT_Reviewer2);
            }
            if (!RentaZo.CoreStructures.RoleMask.IsRoleVisible(RoleFilterMask, RentaZo.CoreStructures.Roles.Unknown))
            {
                resultList.Add(Roles.Unknown);
            }
            // Null is returned both for the all-roles mask and when no role is hidden, so callers
            // see one value for both cases.
            if (resultList.Count <= 0)
            {
                return null;
            }
            else
            {
                return resultList.ToArray();
            }
        }
    }
}
