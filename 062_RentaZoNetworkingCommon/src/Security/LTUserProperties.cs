/*
 * Holds a user's username, full name, email, optional role and comment, and writes them to a
 * compact byte stream that the ByteBuffer constructor reads back. Flags mark which optional fields
 * are present. The username is always written, full name and email follow when non-empty, and role
 * and comment go into a trailing skip region only when at least one of them is set. Reading must
 * visit the fields in the same order as writing.
 */
using System;
using Bridarix.Utils.Serialization;
using RentaZo.Security.LT;

namespace RentaZo.Networking.Common.Security
{
	/// <summary>
	/// String properties of RentaZo.Security.LT.ILTUser that can be serialized along with the user
	/// </summary>
	public class LTUserProperties : ICompactSerializable
	{
		private string fullName;
		private string username;

		/// <summary>
		/// Full name
		/// </summary>
		public string FullName
		{
			get { return fullName; }
			set { fullName = value; }
		}

		/// <summary>
		/// Username
		/// </summary>
		public string Username
		{
			get { return username; }
			set { username = value; }
		}

		private string emailAddress;

		/// <summary>
		/// Email address
		/// </summary>
		public string EmailAddress
		{
			get { return emailAddress; }
			set { emailAddress = value; }
		}

		private int? ltRole;

		public int? LTRole { get { return ltRole; } set { ltRole = value; } }

		private string comment;

		public string Comment { get { return comment; } set { comment = value; } }

		/// <summary>
		/// Initializes new LTUserProperties object.
		/// </summary>
		/// <param name="fullName">Full name.</param>
		/// <param name="username">Username.</param>
		/// <param name="emailAddress">Email address.</param>
		/// <param name="ltRole">LT role value.</param>
		public LTUserProperties(string fullName, string username, string emailAddress, int? ltRole = null, string comment = null)
		{
			this.fullName = fullName;
			this.username = username;
			this.emailAddress = emailAddress;
			this.ltRole = ltRole;
			this.comment = comment;
		}

		public void CompactSave(ByteBuffer buf)
		{
			// A role or a comment needs the skip region; with neither, the stream holds only the
			// flags and the strings.
			bool useSkipBytes = false;
			if (ltRole != null || ! string.IsNullOrEmpty(comment))
			{
				useSkipBytes = true;
			}

			CompactSerializationHelper csh = new CompactSerializationHelper(buf, useSkipBytes, false);
			if (! string.IsNullOrEmpty(fullName))
			{
				csh.SetFlag(1);
			}
			if (! string.IsNullOrEmpty(emailAddress))
			{
				csh.SetFlag(2);
			}
			if (ltRole != null)
			{
				csh.SetFlag(3);
			}
			if (! string.IsNullOrEmpty(comment))
			{
				csh.SetFlag(4);
			}
			csh.SaveFlags();

			// The username is written unconditionally and read first without a flag, so it must
			// stay first.
			buf.WriteString(username);
			if (!string.IsNullOrEmpty(fullName))
			{
				buf.WriteString(fullName);
			}
			if (!string.IsNullOrEmpty(emailAddress))
			{
				buf.WriteString(emailAddress);
			}

			if (useSkipBytes)
			{
				csh.StartSkipBytesRegion();
				if (ltRole != null)
				{
					buf.WriteByte((byte)ltRole.Value);
				}
				if (!string.IsNullOrEmpty(comment))
				{
					buf.WriteString(comment);
				}
				csh.EndSkipBytesRegion();
			}
		}

		public LTUserProperties(ByteBuffer buf)
		{
			CompactSerializationHelper csh = new CompactSerializationHelper(buf);

			username = buf.ReadString();

			// Absent strings come back empty rather than null, and an absent role comes back as
			// null. For example, full name "A" with role 2 and no email or comment sets flags 1
			// and 3, and reads back as "A", "", 2 and "".
			fullName = string.Empty;
			if (csh.IsFlagSet(1))
			{
				fullName = buf.ReadString();
			}
			emailAddress = string.Empty;
			if (csh.IsFlagSet(2))
			{
				emailAddress = buf.ReadString();
			}

			ltRole = null;
			comment = string.Empty;
			// Role and comment are read only inside a skip region, after which the reader moves to
			// the end of that region.
			if (csh.GetSkipBytes())
			{
				if (csh.IsFlagSet(3))
				{
					ltRole = buf.ReadByte();
				}
				if (csh.IsFlagSet(4))
				{
					comment = buf.ReadString();
				}
				csh.SkipToEndOfSkipRegion();
			}
		}
	}
}
