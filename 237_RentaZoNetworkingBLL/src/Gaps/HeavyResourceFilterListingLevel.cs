using System.Runtime.CompilerServices;
using RentaZo.Common.ResFx;

namespace RentaZo.Networking.BLL
{
	/// <summary>
	/// The older resource filter's listing level, which 237's ServerTermbaseManager (in no part of the first commit) reads and
	/// sets on 109's HeavyResourceFilterInfo (the current filter carries none: the current server API takes the level beside the
	/// filter), and the older level All (list every resource, published or not, without the caller's lookup right), which 105's
	/// ListingAccessLevel lacks. Written from those calls as extension members: the level set on a filter object in this
	/// process, ListOnly (the enum's default) for a filter a client sent.
	/// </summary>
	public static class HeavyResourceFilterListingLevel
	{
		private static readonly ConditionalWeakTable<HeavyResourceFilterInfo, StrongBox<ListingAccessLevel>> levels =
			new ConditionalWeakTable<HeavyResourceFilterInfo, StrongBox<ListingAccessLevel>>();

		extension(HeavyResourceFilterInfo filter)
		{
			public ListingAccessLevel ListingAccessLevel
			{
				get
				{
					StrongBox<ListingAccessLevel> box;
					return levels.TryGetValue(filter, out box) ? box.Value : default(ListingAccessLevel);
				}
				set
				{
					levels.GetValue(filter, f => new StrongBox<ListingAccessLevel>()).Value = value;
				}
			}
		}

		extension(ListingAccessLevel)
		{
			/// <summary>Every resource, whether published or not and whatever the caller's rights (a value of none of the current members).</summary>
			public static ListingAccessLevel All
			{
				get { return (ListingAccessLevel)2; }
			}
		}
	}
}
