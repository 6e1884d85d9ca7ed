/*
 * Value-type session identifier wrapping a single Guid, with equality and hashing based only on
 * that Guid. Guid.Empty marks the invalid key and a fixed all-nines Guid the anonymous key. Keys
 * round-trip through their Guid string form.
 */
using System;
using RentaZo.Activator.Common;
using RentaZo.Common.Interfaces;

namespace RentaZo.Security
{
    [Serializable]
    public struct SessionKey : ISessionKey, IEquatable<SessionKey>
    {
        private Guid guid;

        public static SessionKey NewSessionKey()
        {
            return new SessionKey(Guid.NewGuid());
        }

        public static SessionKey InvalidSessionKey
        {
            get
            {
                return invalidSessionKey;
            }
        }

        /// <summary>
        /// Differs from the invalid key, so IsValid returns true for it.
        /// </summary>
        public static readonly SessionKey AnonymousSessionKey = new SessionKey( new Guid("99999999-9999-9999-9999-999999999999"));

        private static readonly SessionKey invalidSessionKey = new SessionKey(Guid.Empty);

        /// <summary>
        /// Returns a key equal to InvalidSessionKey.
        /// </summary>
        public static SessionKey GetInvalidSessionKeyWithServerVersion(RentaZoVersion serverVersion, RentaZoVersion minClientVersionRequired)
        {
            var key = new SessionKey(Guid.Empty);            
            return key;
        }

        /// <summary>
        /// Boxes and compares through Equals, so any key whose Guid is Guid.Empty, including one
        /// after Invalidate, counts as invalid.
        /// </summary>
        public bool IsValid()
        {
            return !object.Equals(this, invalidSessionKey);
        }

        /// <summary>
        /// Changes only this copy; since SessionKey is a struct, copies held elsewhere, such as in
        /// SecurityUserInfo, keep their Guid.
        /// </summary>
        public void Invalidate()
        {
            guid = Guid.Empty;
        }

        public override int GetHashCode()
        {
            return this.guid.GetHashCode();
        }

        /// <summary>
        /// Uses the default "D" Guid format, which FromStringEncoded parses back.
        /// </summary>
        public string GetStringEncoded()
        {
            return guid.ToString();
        }

        /// <summary>
        /// new Guid throws FormatException for text that is not a Guid and ArgumentNullException
        /// for null.
        /// </summary>
        public static SessionKey FromStringEncoded(string source)
        {
            return new SessionKey(new Guid(source));
        }

        public static SessionKey FromGuid(Guid source)
        {
            return new SessionKey(source);
        }

        /// <summary>
        /// default(SessionKey) also holds Guid.Empty, so an uninitialised key counts as invalid.
        /// </summary>
        public SessionKey(Guid guid)
        {
            this.guid = guid;
        }

        public override bool Equals(Object obj)
        {
            return obj is SessionKey other && guid.Equals(other.guid);
        }

        public Guid GetGuid()
        {
            return guid;
        }

        public bool Equals(SessionKey other)
        {
            return guid.Equals(other.guid);
        }
    }
}
