namespace RentaZo.QA
{
	/// <summary>
	/// A checker that needs a collecting pass over all rows first; the public key for its batch info.
	/// </summary>
	public interface IQATwoPhaseChecker
	{
	}
}
