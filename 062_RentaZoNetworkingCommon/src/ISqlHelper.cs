/*
 * Contract for rendering a DateTime as a string for use in SQL.
 */
using System;
namespace RentaZo.Networking.Common
{
	public interface ISqlHelper
	{
		string GetDateTimeAsSQLString(DateTime dt);
	}
}
