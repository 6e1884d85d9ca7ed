/*
 * Defines uint.MaxValue as the None item ID and a serializable penalty whose subject is a user
 * name.
 */
using System;
using RentaZo.CoreStructures;

namespace RentaZo.ReferenceDocuments.Common
{
	public class SpecialItemIds
	{
		public static uint None
		{
			get
			{
				return uint.MaxValue;
			}
		}
	}
	[Serializable]
	public class UserPenalty : CorpusPenaltyBase
	{
		public const string NoUser = "NoUser";
		
		string userName;

		public override object Subject
		{
			get
			{
				return this.userName;
			}
			set
			{
				// Only a string is accepted as the subject; any other type throws.
				if (value.GetType() != typeof(string))
					throw new Exception("Invalid type");
				userName = value as string;
			}
		}

		public UserPenalty(string userName, byte penalty)
			: base(penalty)
		{
			this.userName = userName;
		}

		public UserPenalty()
		{
		}

		public override CorpusPenaltyBase Clone()
		{
			// The clone carries the same user name and penalty value.
			return new UserPenalty(this.userName, this.penalty);
		}
	}
}
