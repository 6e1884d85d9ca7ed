/*
 * Sortable binding list of products, indexed by ProductId through a linear scan that returns null
 * when the ID is absent.
 */
using System;
using RentaZo.Common.Data;

namespace RentaZo.Networking.Common.ELMAdmin
{
	[Serializable]
	public class ProductInfoCollection : SortableBindingList<ProductInfo>
	{
		public ProductInfo this[Guid productId]
		{
			get
			{
				foreach ( ProductInfo item in this )
				{
					if ( item.ProductId == productId ) 
					{
						return item;
					}
				}
				return null;
			}
		}
	}
}
