using System.Collections.Generic;
using System.Drawing;

using RentaZo.Controls.EditBox;

using RentaZo.CoreStructures;


namespace RentaZo.Controls
{
	/// <summary>
	/// A color store, based on a simple dictionary.
	/// </summary>
	public class EditBoxAppearanceOptions : IAppearanceOptions
	{
		bool strikeoutDeletions;
		bool underlineInsertions;

		Dictionary<EditBoxColors, Color> colorDictionary;
		/// <summary>
		/// Creates a new color store.
		/// </summary>
		/// <param name="colorDictionary">The color values by color ID</param>
		/// <param name="strikeoutDeletions">True to draw deleted text with a strikeout font</param>
		/// <param name="underlineInsertions">True to draw inserted text with an underlined font</param>
		internal EditBoxAppearanceOptions(Dictionary<EditBoxColors, Color>
			colorDictionary,
			bool strikeoutDeletions = true, bool underlineInsertions = true)
		{
			// The dictionary is kept by reference, not copied, so later changes made through the
			// caller's reference show up in GetColor.
			this.colorDictionary = colorDictionary;
			this.strikeoutDeletions = strikeoutDeletions;
			this.underlineInsertions = underlineInsertions;
		}

		#region IAppearanceOptions Members

		/// <summary>
		/// Whether text deleted in a tracked-changes edit has to be struck out.
		/// </summary>
		public bool StrikeoutDeletions { get { return strikeoutDeletions; } }

		/// <summary>
		/// Whether text inserted in a tracked-changes edit has to be underlined.
		/// </summary>
		public bool UnderlineInsertions { get { return underlineInsertions; } }

		/// <summary>
		/// Returns the color value for the specified color.
		/// </summary>
		/// <param name="ebColor">Color ID</param>
		/// <returns>The color value for the specified color.</returns>
		public Color GetColor(EditBoxColors ebColor)
		{
			// A color ID with no entry draws as Color.Transparent instead of throwing, so a
			// partial dictionary leaves those elements invisible rather than failing.
			if ( colorDictionary.ContainsKey(ebColor) )
				return (Color) colorDictionary[ebColor];
			else
				return Color.Transparent;
		}

		#endregion

		/// <summary>
		/// Converts an operational comment type to TTCore comment type.
		/// </summary>
		/// <param name="category">The comment category from the doc model.</param>
		/// <returns>An integer corresponding to a TTCore comment category.</returns>
		// CommentCategory's members now bear the names Information, Warning, Error, Other (in the order of the old ProductOwnerComment,
		// TranslatorComment, ProjectMessage, AutoQAComment, which the highlight types keep).
		public static int CommentCategoryToHLType( CommentCategory category )
		{
			// Only the four comment categories below have a highlight type; any other category
			// yields -1, which callers must treat as "no highlight".
			switch ( category )
			{
				case (CommentCategory.Information):
					return (int) HighlightType.ProductOwnerComment;
				case (CommentCategory.Warning):
					return (int) HighlightType.TranslatorComment;
				case (CommentCategory.Error):
                    return (int) HighlightType.ProjectMessage;
                case ( CommentCategory.Other ):
                    return (int)HighlightType.AutoQAComment;
			}

			// -1 is never produced by the casts above, so it can be told apart from a real
			// highlight type.
			return -1;
		}

		/// <summary>
		/// Converts an integer corresponding to a TTCore comment category into
		/// a value to store in the document model.
		/// </summary>
		/// <param name="type">An integer corresponding to a TTCore comment category.</param>
		/// <returns>The comment category that can be saved in the doc model.</returns>
		public static CommentCategory HLTypeToCommentCategory( int type )
		{
			// This is the inverse of CommentCategoryToHLType for the four mapped values.
			switch ( type )
			{
				case ((int) HighlightType.ProductOwnerComment):
					return CommentCategory.Information;
				case ((int) HighlightType.TranslatorComment):
					return CommentCategory.Warning;
				case ((int) HighlightType.ProjectMessage):
					return CommentCategory.Error;
				case ((int) HighlightType.AutoQAComment):
					return CommentCategory.Other;
			}

			// Any unknown integer, including -1, falls back to ProductOwnerComment, so a round
			// trip of an unmapped category does not return the category it started with.
			return CommentCategory.Information;
		}		
	}
}
