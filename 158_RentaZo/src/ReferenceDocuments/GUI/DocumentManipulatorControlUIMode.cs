/*
 * Two control UI modes with explicit values; default-initialized fields read as Default.
 */
namespace RentaZo.ReferenceDocuments.GUI
{
    public enum DocumentManipulatorControlUIMode
    {
        Default = 0,

        Import = 1
    }
}
