/*
 * Identifies a license by a session Guid plus an edition, with value equality over both fields, a
 * matching hash and a readable text form.
 */
using static RentaZo.Activator.Common.Edition;

namespace RentaZo.Networking.Common.MiroNex.Licensing {
	using System;
	using System.Runtime.Serialization;

	[DataContract]
	public class LicenseIdentifier {
		[DataMember]
		public Guid SessionId { get; private set; }
		[DataMember]
		public EditionTypes Edition { get; private set; }

		public LicenseIdentifier(Guid sessionId, EditionTypes edition) {
			SessionId = sessionId;
			Edition = edition;
		}

		public override bool Equals(object obj) {
			LicenseIdentifier i = obj as LicenseIdentifier;
			// Null, and any object that is not a LicenseIdentifier, compares unequal.
			if (i == null) {
				return false;
			}
			if (SessionId.Equals(i.SessionId)) {
				return Edition.Equals(i.Edition);
			}
			return false;
		}

		public override int GetHashCode() {
			// Seed 17 and multiplier 23 mix both hashes; unchecked lets overflow wrap instead of
			// throwing.
			return unchecked((17 * 23
				+ SessionId.GetHashCode()) * 23
				+ Edition.GetHashCode());
		}


		public override string ToString() {
			return string.Format("(SessionId={0}, Edition={1})", SessionId, Edition);
		}
	}
}
