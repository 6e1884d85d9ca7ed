/*
 * Extension methods that sort a user-creation error into email-related or username-related
 * problems by testing bit flags in its Reason value.
 */
namespace RentaZo.Networking.Common.LanguageTerminal
{
  public static class CreatUserErrorExtensions
  {
    /// <summary>
    /// True if any of the three email flags is set; because Reason holds flags, one error can be
    /// both email-related and username-related.
    /// </summary>
    public static bool HasEmailRelatedError(this CreateLTUserError error)
    {
      return error.Reason.HasFlag(CreateUserErrorReason.InvalidEmail)
        || error.Reason.HasFlag(CreateUserErrorReason.ExistingUserWithSameEmailOutsideOrg)
        || error.Reason.HasFlag(CreateUserErrorReason.ExistingUserWithSameEmail);
    }

    public static bool HasUsernameRelatedError(this CreateLTUserError error)
    {
      return error.Reason.HasFlag(CreateUserErrorReason.InvalidUsername)
        || error.Reason.HasFlag(CreateUserErrorReason.ExistingUserWithSameUsernameOutsideOrg)
        || error.Reason.HasFlag(CreateUserErrorReason.ExistingUserWithSameUsername);
    }
  }
}
