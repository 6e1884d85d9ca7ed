/*
 * Carries a discussion user's identity and contact details, and builds a name that adds the domain
 * after an at sign when a domain is set.
 */
using System;

using System.Runtime.Serialization;
using RentaZo.Security.AuthContract;

namespace RentaZo.Networking.Common.Discussion
{
	[Serializable()]
	public class User
	{
		public Guid SID { get; set; }
		public string UserName { get; set; }
		public string Email { get; set; }
		public string FullName { get; set; }

		/// <summary>
		/// OptionalField lets data serialized without this field still deserialize, leaving it
		/// null.
		/// </summary>
		[OptionalField]
		private string domain;

		public string Domain
		{
			get { return domain; }
			set { domain = value; }
		}

		[OptionalField]
		public UserStatus Status;

		/// <summary>
		/// UserName "jdoe" with domain "corp" gives "jdoe@corp". A null domain returns UserName
		/// alone, but an empty domain still appends a bare at sign.
		/// </summary>
		public string UserNameWithDomain
		{
			get
			{
				if (domain == null)
				{
					return UserName;
				}
				return $"{UserName}@{domain}";
			}
		}
	}
}
