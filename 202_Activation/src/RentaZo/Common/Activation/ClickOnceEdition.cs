namespace RentaZo.Common.Activation;

/// <summary>
/// Auth codes of an edition; the older managers compare GetAuthCode(103) with 1 where 158 names Networked.
/// </summary>
public enum ClickOnceEdition
{
	Networked = 1
}
