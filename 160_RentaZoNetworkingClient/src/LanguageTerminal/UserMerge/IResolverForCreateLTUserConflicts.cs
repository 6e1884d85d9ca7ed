/*
 * Three choices for a conflicting new Language Terminal user: skip it, give it new properties, or
 * merge it.
 */
namespace RentaZo.Networking.Client.LanguageTerminal.UserMerge;
using RentaZo.Networking.Common.LanguageTerminal;
using RentaZo.Networking.Common.Security;

internal interface IResolverForCreateLTUserConflicts {
  void SkipUser(Sid userSid);

  void ResolveWithNewProperties(Sid userSid, string username, string email);

  void ResolveWithMerge(Sid userSid, ConflictingLTUser conflictingLTUser);
}
