/*
 * Exposes one fixed integer constant, Value, for other code to reference.
 */
namespace RentaZo.Translation.LTTimeLogging.Common.Validators
{
    public static class HourInpuMaximumConstant
    {
        public const int Value = 35791394;
    }
}
