/*
 * Role assignment that carries no user, so only the inherited Role is serialized.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Assignment.Role
{
  [DataContract]
  public class NoUserAssignment : RoleAssignment
  {
  }
}
