namespace RentaZo.QA.Checkers.NumberFormatting.Errors;

/// <summary>
/// A mismatch a number-match checker found between source and target; each error handler casts
/// it to the error type it handles (DateError, EntityError, MeasurementError).
/// </summary>
internal interface INumberMismatchError
{
}
