/*
 * How often a scheduled backup repeats: daily, weekly or monthly.
 */
namespace RentaZo.ClientBackup.Logic.Schedule
{
    public enum Recurrence
    {
        Daily,
        Weekly,
        Monthly
    }
}
