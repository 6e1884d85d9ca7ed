/*
 * Progress notifications passing a completion percentage as a double.
 */
namespace RentaZo.ClientBackup.Logic.Common
{
    public interface IProgressObservable
    {
        event ProgressChangedCallback ProgressChanged;
    }

    public delegate void ProgressChangedCallback(double progressPercent);
}
