/*
 * Serializable result of one failed user creation: the reason flags, the rejected candidate, the
 * existing user it conflicts with, and a username string.
 */
namespace RentaZo.Networking.Common.LanguageTerminal
{
  [System.Serializable]
  public class CreateLTUserError
  {
    public CreateUserErrorReason Reason;
    public LTUserCandidate UserCandidate;
    public ConflictingLTUser ConflictingLTUser;
    public string MergedWithUsername;

    /// <summary>
    /// Stores every argument unchecked, so any field may be null.
    /// </summary>
    public CreateLTUserError(CreateUserErrorReason reason, LTUserCandidate userCandidate, ConflictingLTUser conflictingLTUser, string mergedWithUsername)
    {
      this.Reason = reason;
      this.UserCandidate = userCandidate;
      this.ConflictingLTUser = conflictingLTUser;
      this.MergedWithUsername = mergedWithUsername;
    }
  }
}
