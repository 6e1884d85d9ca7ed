/*
 * Reports activation as granted unless a subclass overrides IsActivated.
 */
namespace RentaZo.Common
{
	public class ActivationValidatorBase
	{
		public ActivationValidatorBase()
		{
		}
		#region Activation

		public virtual bool IsActivated() { return true; }

		#endregion
	}
}
