using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using System;

namespace RentaZo.Networking.Common.Security
{
	/// <summary>
	/// Represents a certificate of a connected slave server. Also includes an (optional) name
	/// to display in place of the cert name.
	/// </summary>
	public class SlaveServerCertificate : ICompactSerializable
	{
        /// <summary>
        /// Display name of the slave server, used for administrative purpuses.
        /// </summary>
		public readonly string DisplayName;

        /// <summary>
        /// Certificate thumbprint.
        /// </summary>
        public readonly string Thumbprint;

        /// <summary>
        /// If the slave server was pre-authorized for a single user, then stores that user's SID.
        /// </summary>
        public readonly Guid? UserSid;

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="thumbprint">The certificate thumbprint of the slave server, as a hexadecimal string. This is what an rdp client
        /// will send on connection.</param>
        /// <param name="displayName">Display name.</param>
        /// <param name="userSid">Optional. If setup for a single user, then stores that user's SID. Otherwise, can be left unspecified.</param>
        public SlaveServerCertificate(string thumbprint, string displayName, Guid? userSid = null)
        {
            // Stored as given; CompactSave leaves out null or empty values, so after a round trip
            // they come back as empty strings.
            this.Thumbprint = thumbprint;
            this.DisplayName = displayName;
            this.UserSid = userSid;
        }

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="thumbprint">The certificate thumbprint of the slave server, as a bytearray. This is what an rdp client</param>
        /// <param name="displayName">Display name.</param>
        /// <param name="userSid">Optional. If setup for a single user, then stores that user's SID. Otherwise, can be left unspecified.</param>
        public SlaveServerCertificate(byte[] thumbprint, string displayName, Guid? userSid = null)
        {
            // This constructor stores the thumbprint as hex text so that both constructors keep
            // the same form.
            this.Thumbprint = CryptoHelper.ByteArrayToHexString(thumbprint);
            this.DisplayName = displayName;
            this.UserSid = userSid;
        }

        /// <summary>
        /// These flag numbers are part of the saved format, so changing or reusing them breaks
        /// loading of existing data; new fields need new numbers.
        /// </summary>
        private const int ThumbprintFlag = 1;
        private const int DisplayNameFlag = 2;
        private const int UserSidFlag = 3;
		/// <summary>
		/// Saves the cert to a byte buffer.
		/// </summary>
		/// <param name="buf">The buffer to save into.</param>
		public void CompactSave(ByteBuffer buf)
		{
            // All flags have to be set and SaveFlags called before any field is written, because
            // the loader reads the flags first to decide which fields follow.
            var sh = new CompactSerializationHelper(buf, false, false);
            if (!String.IsNullOrEmpty(this.Thumbprint))
            {
                sh.SetFlag(ThumbprintFlag);
            }
            if (!String.IsNullOrEmpty(this.DisplayName))
            {
                sh.SetFlag(DisplayNameFlag);
            }
            // Guid.Empty is treated like no value and is not written, so a certificate saved with
            // it loads with UserSid set to null.
            if (this.UserSid.HasValue && this.UserSid != Guid.Empty)
            {
                sh.SetFlag(UserSidFlag);
            }
            sh.SaveFlags();

            // The fields are written in the same order the loader reads them; the write helpers
            // skip the same null or empty values that left their flags clear.
            buf.WriteString_IfNotNullOrEmpty(this.Thumbprint);
            buf.WriteString_IfNotNullOrEmpty(this.DisplayName);
            if (this.UserSid.HasValue && this.UserSid != Guid.Empty)
            {
                buf.WriteGUID(this.UserSid.Value);
            }
		}

		/// <summary>
		/// Loads the cert from a byte buffer.
		/// </summary>
		/// <param name="buf">The buffer to load from.</param>
		public SlaveServerCertificate(ByteBuffer buf)
		{
            // The flags are read in the same order CompactSave wrote them: thumbprint, display
            // name, then the user SID.
            var sh = new CompactSerializationHelper(buf);
            this.Thumbprint = sh.ReadStringOrEmpty_IfFlagSet(ThumbprintFlag);
            this.DisplayName = sh.ReadStringOrEmpty_IfFlagSet(DisplayNameFlag);
            if (sh.IsFlagSet(UserSidFlag))
            {
                // This reads the bytes directly, so it has to stay between the display name read
                // and the skip step to line up with CompactSave.
                this.UserSid = buf.ReadGUID();
            }

            // And now read additional fields
            if (sh.GetSkipBytes())
            {
                // Skips past fields added by later writers that this version does not know, so the
                // buffer ends up at the start of the next record.
                sh.SkipToEndOfSkipRegion();
            }
		}
	}
}
