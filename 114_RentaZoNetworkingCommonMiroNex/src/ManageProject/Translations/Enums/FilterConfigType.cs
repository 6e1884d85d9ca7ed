/*
 * Enum of filter configuration kinds with implicit values Default 0, Custom 1 and Stored 2.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Enums
{
    public enum FilterConfigType
    {
        Default,
        Custom,
        Stored
    }
}
