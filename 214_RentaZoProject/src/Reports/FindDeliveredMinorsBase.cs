/*
 * Types that record who delivered which minor version of a document. UserNameAndId pairs a user
 * guid with a name, and the comparer treats arrays of them as unordered sets. DeliveryByRole holds
 * one role's users and minor version, and DocumentDeliveredMinors holds up to three such
 * deliveries for a document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;

namespace RentaZo.Project.Reports
{
	public class UserNameAndId
	{
		public readonly Guid UserGuid;
		public readonly string UserName;

		public UserNameAndId( Guid userGuid, string userName )
		{
			UserGuid = userGuid;
			UserName = userName;
		}

		/// <summary>
		/// For sources without a user guid, where only the user name is available.
		/// </summary>
		public UserNameAndId( string userName )
		{
			UserGuid = Guid.Empty;
			UserName = userName;
		}
	}

	/// <summary>
	/// If any element has no UserGuid, only the UserNames are compared; otherwise the UserGuids are used.
	/// The order of the elements does not matter.
	/// </summary>
	public class UserNameAndIdEqualityComparer : IEqualityComparer<UserNameAndId[]>
	{
		public static readonly UserNameAndIdEqualityComparer Instance = new UserNameAndIdEqualityComparer();

		/// <summary>
		/// Compares sorted signatures, so element order does not matter, and null and empty arrays
		/// both give an empty signature and count as equal. Whether names or guids are used is
		/// decided for each array separately.
		/// </summary>
		public bool Equals( UserNameAndId[] array1, UserNameAndId[] array2 )
		{
			var arr1 = getIdentitySigniture( array1 );
			var arr2 = getIdentitySigniture( array2 );

			return arr1.SequenceEqual( arr2 );
		}

		private string[] getIdentitySigniture( UserNameAndId[] array )
		{
			if ( array == null )
				return new string[0];

			if ( array.Any( a => a.UserGuid == Guid.Empty ) )
				return array.Select( u => u.UserName ).OrderBy( u => u ).ToArray();

			return array.Select( u => u.UserGuid ).OrderBy( u => u ).Select( u => u.ToString() ).ToArray();
		}

		/// <summary>
		/// Null and empty both hash to 0, which matches Equals treating them as equal.
		/// </summary>
		public int GetHashCode( UserNameAndId[] array )
		{
			if ( array == null || array.Length == 0 )
				return 0;

			return string.Join( "#", getIdentitySigniture( array ) ).GetHashCode();
		}
	}

	public class DeliveryByRole
	{
		public readonly UserNameAndId[] Users;
		/// <summary>
		/// The -1 start value is overwritten by every successful construction, because -1 is the
		/// no-delivery value and the constructor rejects it.
		/// </summary>
		public readonly int MinorVersion = -1;

		public DeliveryByRole( UserNameAndId[] users, int minorVersion )
		{
			// Empty arrays are rejected too, also with ArgumentNullException.
			if ( users == null || users.Length == 0 )
				throw new ArgumentNullException( "users" );
			if ( minorVersion == -1 )
				throw new ArgumentException( "minorVersion" );

			Users = users;
			MinorVersion = minorVersion;
		}
	}

	public class DocumentDeliveredMinors
	{
		public readonly IDocumentDescriptorForChangeTrackedExport DocInfo;

		/// <summary>
		/// These are set after construction; null means no delivery was found for that role.
		/// </summary>
		public DeliveryByRole Translator, Reviewer1, Reviewer2;

		public DocumentDeliveredMinors( IDocumentDescriptorForChangeTrackedExport docInfo )
		{
			if ( docInfo == null )
				throw new ArgumentNullException( "docInfo" );
			DocInfo = docInfo;
		}
	}
}
