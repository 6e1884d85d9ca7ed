using System;
using System.Runtime.InteropServices;

namespace RentaZo.ClientService
{
	/// <summary>
	/// TM import customize field behaviors
	/// <seealso cref="TMImportOptions"/>
    /// </summary>
    [Guid("E1334D46-0EAA-4CA5-BE6B-C5BBE306EDC0")]
    [ComVisible(true)]
    public enum TMImportCustomFieldBehavior
    {
		/// <summary>
		/// Expand the rentaZo TM scheme to include this property
		/// </summary>
		ExpandScheme = 0,						
		/// <summary>
		/// Skip this property and don't import it
		/// </summary>
		IgnoreProperty = 1,						
		/// <summary>
		/// Skip whole translation unit
		/// </summary>
		SkipTranslationUnit = 2,				
    };

	/// <summary>
	/// Behavior for property with wrong type during TM import
	/// </summary>
	[Guid("B5F73243-EF00-4087-9F6C-212F94F78D20")]
	[ComVisible(true)]
	public enum TMImportWrongTypeBehavior
	{
		IgnoreProperty = 0,
		SkipTranslationUnit = 1,
	};

	/// <summary>
	/// New segments optimization preferences
	/// <seealso cref="TMInfoMutable"/>
	/// </summary>
	[ComVisible(true)]
	public enum TMOptimizationPreference
	{
		/// <summary>
		/// Do not apply any optimization for new segments
		/// </summary>
		None = 0,

		/// <summary>
		/// Store all segments
		/// </summary>
		Recall = 1,

		/// <summary>
		/// Balance between save time and memory usage
		/// </summary>
		Mixed = 2,

		/// <summary>
		/// Store as few segments it is possible
		/// </summary>
		Fast = 3,

		// 227's TMService (the older names): Big stores all segments, FastLookup as few as possible, Normal balances, FastEditing applies none.
		Big = Recall, FastLookup = Fast, Normal = Mixed, FastEditing = None
	};

	/// <summary>
	/// TM role polices in the engine
	/// </summary>
	[Guid("E241EB88-5B05-4913-9488-D8F319B0A3EF")]
	[ComVisible(true)]
	public enum TMRolePolicies
	{
		/// <summary>
		/// Only used while enumerating TMs
		/// </summary>
		None = 0,

		/// <summary>
		/// Use roles from outside of the library (deprecated)
		/// </summary>
		Legacy = 0,

		/// <summary>
		/// Multiple roles active
		/// </summary>
		Multiple = 1,  

		/// <summary>
		/// Single role active at a time
		/// </summary>
		Unique = 2,

		/// <summary>
		/// None and Legacy share 0, so Count is the number of distinct policy values (0, 1, 2), not
		/// the number of members.
		/// </summary>
		Count = 3
	};
}
