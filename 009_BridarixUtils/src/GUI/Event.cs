/*
 * Delegate types for add notifications without arguments and insert notifications carrying an
 * index.
 */
namespace Bridarix.Utils.GUI
{
    public delegate void AddedEventHandler();
    public delegate void InsertEventHandler(int index);
}
