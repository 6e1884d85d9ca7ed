namespace RentaZo.Controls.Application;

/// <summary>
/// Features checked by name through ActivationChecker; the value is the function number asked of the activator.
/// </summary>
public enum ActivationFeature
{
	InsertSymbols
}
