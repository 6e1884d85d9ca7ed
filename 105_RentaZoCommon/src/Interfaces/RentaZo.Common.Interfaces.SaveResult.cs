/*
 * Outcome of IClientResourceManager.SaveData: a clean save, or other users also changed the data.
 */
namespace RentaZo.Common.Interfaces
{
  public enum SaveResult
  {
    SavedClean,
    SaveOtherUsersAlsoChanged,
  }
}
