namespace RentaZo.QAInterfaces
{
	/// <summary>
	/// The version of the RentaZo-Xliff request that an add-in asks for; exports are made once per format and version.
	/// No caller names a version, so none is listed here.
	/// </summary>
	public enum MqXliffRequestVersion
	{
	}
}
