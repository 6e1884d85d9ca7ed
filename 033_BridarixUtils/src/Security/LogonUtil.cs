namespace Bridarix.Utils.Security
{
	/// <summary>
	/// Windows logon helpers; extended by LogonUtilExtensions.
	/// </summary>
	public class LogonUtil
	{
	}
}
