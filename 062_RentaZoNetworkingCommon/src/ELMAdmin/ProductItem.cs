/*
 * Serializable product entry with an ID, a name and four flags, plus extensions that convert
 * between it and plain ID-to-name pairs.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.ELMAdmin
{
	[Serializable]
	public class ProductItem
	{
		public string ProductID;
		
		public string ProductName;

		public bool Active;

		public bool AvailableForAssignment;

		public bool AvailableAsPermission;
		
		/// <summary>
		/// Older streams that lack this field deserialize with it set to false.
		/// </summary>
		[OptionalField( VersionAdded = 7 )]
		public bool IsCustomerPortalPool;

		public string ProductIDProp
		{
			get { return ProductID; }
		}

		public string ProductNameProp
		{
			get { return ProductName; }
		}

		/// <summary>
		/// Sets only the ID and name, so all four flags start false.
		/// </summary>
		public ProductItem( string productID, string productName )
		{
			ProductID = productID;
			ProductName = productName;
		}
	}

	public static class ProductItemExtensions
	{
		/// <summary>
		/// Each pair becomes an item with Key as ID and Value as name, the three availability flags
		/// true and the pool flag false.
		/// </summary>
		public static List<ProductItem> Upgrade( this IEnumerable<KeyValuePair<string,string>> products )
		{
			return products.Select( x => new ProductItem( x.Key, x.Value ) {
				Active = true, 
				AvailableAsPermission = true, 
				AvailableForAssignment = true, 
				IsCustomerPortalPool = false
			} ).ToList();
		}	
		
		public static List<KeyValuePair<string,string>> Downgrade( this IEnumerable<ProductItem> products )
		{
			// Keeps only the ID and name, so running Downgrade and then Upgrade resets the flags.
			return products.Select( x => new KeyValuePair<string, string>( x.ProductID, x.ProductName ) ).ToList();
		}
	}
}
