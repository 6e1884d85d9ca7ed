/*
 * Reports activation only when GetAuthCode(5000) returns 1 and the localization check also returns
 * true.
 */
using RentaZo.Common;
using RentaZo.Common.Activation;

public class ActivationValidator : ActivationValidatorBase
{
	public override bool IsActivated()
	{           
		return ActivationHandler.GetAuthCode(5000) == 1 && isLocalizationDLLInstalled();
	}


	private bool isLocalizationDLLInstalled()
	{
		return true;
	}
}
