namespace RentaZo.Common.Activation;

/// <summary>
/// Function numbers asked from ActivationHandler.GetAuthCode. The older corpus and termbase managers ask 103 at the
/// calls where 158's ProjectCorpusManager names CorporaServer.
/// </summary>
public static class ProductId
{
	public const int CorporaServer = 103;
}
