/*
 * Standard progress phase texts passed to IProgressContext.StatusNewPhase.
 */
namespace RentaZo.Common
{
  public enum CommonProgressTexts
  {
    InProgress,
    Done,
    Cancelling,
    Cancelled,
    Suspended,
    Failed,
  }
}
