/*
 * Value-type session key that wraps one GUID. Equality, hashing and string encoding all go through
 * that GUID, and the empty GUID marks an invalid key.
 */
using System;

using RentaZo.Activator.Common;
using RentaZo.Common.Interfaces;

namespace RentaZo.Security
{
	[Serializable]
	public struct SessionKey : ISessionKey, IEquatable<SessionKey>
	{
		private static readonly SessionKey invalidSessionKey = new SessionKey(Guid.Empty);
		/// <summary>
		/// A fixed non-empty GUID, so the anonymous key counts as valid.
		/// </summary>
		public static readonly SessionKey AnonymousSessionKey = new SessionKey(new Guid("99999999-9999-9999-9999-999999999999"));

		private Guid guid;
		
		public static SessionKey NewSessionKey()
		{
			return new SessionKey(Guid.NewGuid());
		}

		public static SessionKey InvalidSessionKey
		{
			get { return invalidSessionKey; }
		}

		public static SessionKey GetInvalidSessionKeyWithServerVersion(RentaZoVersion serverVersion, RentaZoVersion minClientVersionRequired)
		{
			SessionKey tmp = new SessionKey(Guid.Empty);
			return tmp;
		}

		public bool IsValid()
		{
			// Object.Equals calls the overridden Equals, so any key whose GUID is empty, including
			// default(SessionKey), is invalid.
			return !Object.Equals(this, invalidSessionKey);
		}

		public void Invalidate()
		{
			// Because SessionKey is a struct, only this copy changes, and copies held elsewhere
			// keep their GUID.
			guid = Guid.Empty;
		}

		public override int GetHashCode()
		{
			return this.guid.GetHashCode();
		}

		public string GetStringEncoded()
		{
			return this.guid.ToString();
		}

		public static SessionKey FromStringEncoded(string source)
		{
			// The Guid constructor throws on null or badly formatted input.
			return new SessionKey(new Guid(source));
		}

		public static SessionKey FromGuid(Guid source)
		{
			return new SessionKey(source);
		}
		
		public SessionKey(Guid guid) {this.guid = guid;}

		public override bool Equals(object obj)
		{
			return obj is SessionKey && this.guid.Equals(((SessionKey)obj).guid);
		}

		public Guid GetGuid()
		{
			return this.guid;
		}

		public bool Equals(SessionKey other)
		{
			return this.guid.Equals(other.guid);
		}
	}
}
