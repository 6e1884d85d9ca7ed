/*
 * Pairs a user guid with a name; ToString shows only the name.
 */
using System;

namespace RentaZo.Controls.Discussion
{
	public class UserDisplayInfo
	{
		public Guid UserGuid { get; set; }
		public string UserName { get; set; }

		public override string ToString()
		{
			return UserName;
		}
	}
}
