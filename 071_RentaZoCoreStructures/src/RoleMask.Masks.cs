using System.Linq;

namespace RentaZo.CoreStructures {
	/// <summary>
	/// The bits of one role's mask: the top byte holds a visibility bit for each role (bit 56 +
	/// role, set: visible, as in All), byte n the penalty of role n.
	/// </summary>
	public partial class RoleMask {
		private const int visibilityShift = 56;

		public static bool IsRoleVisible( ulong mask, Roles role ) {
			return ( mask & ( 1UL << ( visibilityShift + (int)role ) ) ) != 0;
		}

		public static void MaskRole( ref ulong mask, Roles role, bool forbid ) {
			ulong bit = 1UL << ( visibilityShift + (int)role );
			mask = forbid ? mask & ~bit : mask | bit;
		}

		public static byte GetPenalty( ulong mask, Roles role ) {
			return (byte)( mask >> ( (int)role * 8 ) );
		}

		/// <summary>
		/// Sets the penalty of the role in the mask of every role.
		/// </summary>
		public void SetPenalty( Roles role, byte penalty ) {
			int shift = (int)role * 8;
			foreach ( Roles key in roleMaskNPenaltiesMatrix.Keys.ToList() ) {
				roleMaskNPenaltiesMatrix[key] = ( roleMaskNPenaltiesMatrix[key] & ~( 0xFFUL << shift ) ) | ( (ulong)penalty << shift );
			}
		}
	}
}
