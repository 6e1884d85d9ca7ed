using Bridarix.Utils.Serialization;

using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.CoreStructures {
	/// <summary>
	/// Describes if a role may see another role.
	/// </summary>
	[Serializable]
	public partial class RoleMask : ICloneable {
		/// <summary>
		/// RoleMask value with the default bits set.
		/// </summary>
		public const ulong All = 0x7F00000000000000UL;

		/// <summary>
		/// Each ulong packs, per byte, a high visibility bit and a seven-bit penalty value.
		/// </summary>
		Dictionary<Roles, ulong> roleMaskNPenaltiesMatrix = new Dictionary<Roles, ulong>();

		private RoleMask() {
			roleMaskNPenaltiesMatrix = new Dictionary<Roles, ulong>();
			// All has the low seven bits of the top byte set and no high bits, so every role
			// starts unmasked.
			roleMaskNPenaltiesMatrix[Roles.None] = All;
			roleMaskNPenaltiesMatrix[Roles.Translator] = All;
			roleMaskNPenaltiesMatrix[Roles.Reviewer1] = All;
			roleMaskNPenaltiesMatrix[Roles.Reviewer2] = All;
		}

		/// <summary>
		/// Creates a RoleMask instance with default values.
		/// </summary>
		public static RoleMask Default {
			get {
				var def = new RoleMask(); //Fills in the RoleMaskNPenalties default in the constructor
				def.SetPenalty( Roles.None, 0 );
				def.SetPenalty( Roles.Translator, 0 );
				def.SetPenalty( Roles.Reviewer1, 0 );
				def.SetPenalty( Roles.Reviewer2, 0 );
				return def;
			}
		}

		public RoleMask Clone() {
			var clone = new RoleMask();
			// The dictionary is copied so the clone and the original can be masked independently.
			clone.roleMaskNPenaltiesMatrix = new Dictionary<Roles, ulong>( this.roleMaskNPenaltiesMatrix );
			return clone;
		}

		object ICloneable.Clone() {
			return this.Clone();
		}

		/// <summary>
		/// The first mask of this mask-set with the highest bit of every byte cleared, or All if the set is empty.
		/// </summary>
		/// <returns></returns>
		public ulong AllWithPenalties() {
			if ( roleMaskNPenaltiesMatrix.Count == 0 )
				return All;
			else
				// get first MaskNPenalties for this usecase
				return roleMaskNPenaltiesMatrix.First().Value & 0x7F7F7F7F7F7F7F7FUL;
		}

		/// <summary>
		/// Unknown roles get 0, that is, no visibility bits and no penalties.
		/// </summary>
		public ulong GetRoleMaskNPenalties( Roles userRole ) {
			if ( userRole == Roles.AllWithPenalties )
				return AllWithPenalties();
			if ( roleMaskNPenaltiesMatrix.ContainsKey( userRole ) )
				return roleMaskNPenaltiesMatrix[userRole];
			else
				return 0;
		}

		/// <summary>
		/// Set the mask for this role
		/// </summary>
		/// <param name="userRole"></param>
		/// <param name="mask"></param>
		public void SetRoleMaskNPenalties( Roles userRole, ulong mask ) {
			this.roleMaskNPenaltiesMatrix[userRole] = mask;
		}

		/// a specific role gets the penalty
		public byte GetPenalty( Roles role ) {
			if ( roleMaskNPenaltiesMatrix.Count == 0 )
				return 0;
			return  GetPenalty( roleMaskNPenaltiesMatrix.First().Value, role );
		}

		/// <summary>
		/// Mask/unmask a role from another role. If role is masked, the roleToMask may accept the segments modified by role role, but won't get notified or punished.
		/// </summary>
		/// <param name="whoLooksup">The role that changes its lookin masks.</param>
		/// <param name="whoIsLookedup">The role whom whoLooksup may see or not.</param>
		/// <param name="forbid">True to mask them, false to unmask.</param>
		public void MaskRole( Roles whoLooksup, Roles whoIsLookedup, bool forbid ) {
			// Roles missing from the matrix are ignored rather than added.
			if ( roleMaskNPenaltiesMatrix.ContainsKey( whoLooksup ) ) {
				ulong lookupRoleMask = roleMaskNPenaltiesMatrix[whoLooksup];
				MaskRole( ref lookupRoleMask, whoIsLookedup, forbid );
				roleMaskNPenaltiesMatrix[whoLooksup] = lookupRoleMask;
			}

		}

		/// <summary>
		/// Check if a role is visible by another role.
		/// </summary>
		/// <param name="whoLooksup">The role that looks at the others.</param>
		/// <param name="whoIsLookedup">The role being seen or not seen by the other.</param>
		/// <returns>True if visible.</returns>
		public bool IsRoleVisible( Roles whoLooksup, Roles whoIsLookedup ) {
			return roleMaskNPenaltiesMatrix.ContainsKey( whoLooksup ) &&
				   IsRoleVisible( roleMaskNPenaltiesMatrix[whoLooksup], whoIsLookedup );

		}

		/// <summary>
		/// Is any role masked in the RoleMask (used for visibility/senstive etc.) 
		/// </summary>
		/// <returns></returns>
		public bool AnyRoleMasked() {
			// 0x80 in any byte is the masked bit, so any set high bit means some role is masked.
			foreach ( var mask in roleMaskNPenaltiesMatrix.Values )
				if ( ( mask & 0x8080808080808080UL ) != 0 )
					return true;
			return false;
		}

	}
}
