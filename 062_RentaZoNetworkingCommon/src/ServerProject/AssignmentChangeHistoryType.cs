/*
 * Byte-backed assignment history states: Normal 0, Pending 1, Confirmed 2.
 */
using RentaZo.Common;

namespace RentaZo.Networking.Common.ServerProject
{
	public enum AssignmentChangeHistoryType : byte
	{
		Normal = 0,
		Pending = 1,
		Confirmed = 2
	}
}
