namespace Bridarix.Utils.CrossMachineSync
{
	/// <summary>
	/// The work state of a translation document (shown by RentaZo.Common.DocumentStatusToString).
	/// </summary>
	public enum DocumentStatus
	{
		TranslationInProgress,
		TranslationFinished,
		ProofreadingFinished
	}
}
