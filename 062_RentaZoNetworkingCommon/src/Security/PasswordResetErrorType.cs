/*
 * Names the reasons a password reset can fail for a given account.
 */
namespace RentaZo.Networking.Common.Security
{
    public enum PasswordResetErrorType
    {
        ExternalUser,
        UserHasNoEmail,
        DisabledUser,
        SelfRequest,
        InsufficientRight,
        UserNotFound
    }
}
