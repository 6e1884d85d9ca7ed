/// <summary>
/// The assembly attribute values of AssemblyInfo.cs.
/// </summary>
internal static class Constants
{
	public const string RENTAZO_TS_AUTO_UPDATE_SERVICEEXECUTABLETITLE = "RentaZo.TSAutoUpdate";
	public const string RENTAZO_COMPANYNAME = "Bridarix";
	public const string RENTAZO_PRODUCTNAME = "rentaZo";
	public const string RENTAZO_TRADEMARK = "rentaZo";
}
