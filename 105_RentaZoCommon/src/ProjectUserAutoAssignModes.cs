/*
 * Value reported by ProjectUserAutoAssignInfoForRoleAndLang.AutoAssignMode for a concrete
 * auto-assign info.
 */
using RentaZo.Common.Interfaces;
using System.Security.Cryptography;

namespace RentaZo.Common
{
	public enum ProjectUserAutoAssignModes
	{
		DistributeEvenly,
		FirstAccept,
	}
}
