using System;

namespace RentaZo.Addins.Common.DataStructures
{
	/// <summary>
	/// A FormattedChar the basic building block of a Segment.  It contains a character along with 
	/// information regarding its formatting.
	/// </summary>
	public class FormattedChar : IEquatable<FormattedChar>
	{
		public readonly char CharValue;

		/// <summary>
		/// The formatting of the character.
		/// </summary>
		/// <value>The <c>CharFormat</c> value representing the character's formatting.</value>
		public CharFormat Formatting
		{
			get { return formatting; }
		}

		private readonly CharFormat formatting;

		/// <summary>
		/// Creates a new instance of <c>FormattedChar</c> 
		/// </summary>
		/// <param name="value">The character value</param>
		/// <param name="format">Formatting of the character.</param>
		public FormattedChar(char value, CharFormat format)
		{
			CharValue = value;
			formatting = format;
		}

		internal FormattedChar(char value, byte flagByte)
		{ 
			CharValue = value;
			formatting = new CharFormat(flagByte);
		}

		/// <summary>
		/// Throws a NotSupportedException.
		/// </summary>
		/// <exception cref="System.NotSupportedException">
		/// Thrown always</exception>
		public override string ToString()
		{
			// Throws so that a FormattedChar is never silently turned into text; CharValue must be
			// used instead.
			throw new System.NotSupportedException("Do not use FormattedChar.ToString() either implicitly or explicitly. Always refer to CharValue member.");
		}

		#region Formatting Manipulators

        /// <summary>
        /// Whether the character is formatted bold.
        /// </summary>
        public bool IsFmtBold
        {
            get { return formatting.IsBold; }
        }

        /// <summary>
        /// Whether the character is formatted italic.
        /// </summary>
        public bool IsFmtItalic
        {
            get { return formatting.IsItalic; }
        }

        /// <summary>
        /// Whether the character is formatted underline.
        /// </summary>
        public bool IsFmtUnderline
        {
            get { return formatting.IsUnderline; }
        }

        /// <summary>
        /// Whether the character is formatted super-scripted.
        /// </summary>
        public bool IsFmtSuper
        {
            get { return formatting.IsSuper; }
        }

        /// <summary>
        /// Whether the character is formatted sub-scripted.
        /// </summary>
        public bool IsFmtSub
        {
            get { return formatting.IsSub; }
        }

        /// <summary>
        /// Whether the character is a marker for placement of in-line tags.
        /// </summary>
        public bool IsMarker
        {
            get { return formatting.IsMarker; }
        }

        /// <summary>
        /// Returns whether the character formatted in any way.
        /// </summary>
        public bool IsFormatted
        {
            get
            {
                // The marker flag is not counted, so a tag with no styling reports false.
                return IsFmtBold || IsFmtItalic || IsFmtSub || IsFmtSuper || IsFmtUnderline;
            }
        }

        /// <summary>
        /// Returns whether the character represents an inline tag.
        /// </summary>
        public bool IsInlineTag
        {
            // Both checks are needed: the marker flag set and the reserved character value.
            get { return IsMarker && CharValue == Marker.ITAG; }
        }

        /// <summary>
        /// Returns whether the character represents a structural tag.
        /// </summary>
        public bool IsStructuralTag
        {
            get { return IsMarker && CharValue == Marker.STAG; }
        }
        #endregion

		#region IEquatable<FormattedChar> Members
		/// <summary>
		/// Checks if two characters are equal - both their character values, and formatting.
		/// </summary>
		/// <param name="c1">First character to compare</param>
		/// <param name="c2">Second character to compare</param>
		/// <returns>True if <c>FormattedChar</c>s are equal, false if not.</returns>
		public static bool operator ==(FormattedChar c1, FormattedChar c2)
		{
			// object.Equals handles nulls and then calls the overridden Equals.
			return object.Equals(c1, c2);
		}

		/// <summary>
		/// Checks if two characters are not equal - either their character values differ, or formatting, or both.
		/// </summary>
		/// <param name="c1">First character to compare</param>
		/// <param name="c2">Second character to compare</param>
		/// <returns>True if <c>FormattedChar</c>s are not equal, false if they are.</returns>
		public static bool operator !=(FormattedChar c1, FormattedChar c2)
		{
			return !object.Equals(c1, c2);
		}

		/// <summary>
		/// Compares whether <c>FormattedChar</c> has the same character value and the same formatting as another <c>FormattedChar</c> .
		/// </summary>
		/// <param name="other">Other instance of a <code>FormattedChar</code></param>
		/// <returns>True if the instances are equal, false if not.</returns>
		public bool Equals(FormattedChar other)
		{
			// Reference check is used so that == is not called, which would recurse.
			if (object.ReferenceEquals(other, null))
				return false;
			if (this.CharValue == other.CharValue)
				return this.Formatting.Equals(other.Formatting);
			else
				return false;
		}
		#endregion

		#region Overrides of Object

		/// <summary>
		/// Determines if both objects are <c>FormattedChar</c> instances and have the same character values and
		/// formatting.
		/// </summary>
		/// <param name="other">The other object to test.</param>
		/// <returns>True if the objects are equal, false if not.</returns>
		public override bool Equals(object other)
		{
			return Equals(other as FormattedChar);
		}

		/// <summary>
		/// Returns a hashed value for this <c>FormattedChar</c>.
		/// </summary>
		/// <returns>An integer hash for the <c>FormattedChar</c>.</returns>
		public override int GetHashCode()
		{
			// Combines the character with the formatting's string form, so equal values hash alike
			// as long as CharFormat.ToString reflects its flags.
			return (CharValue.ToString() + formatting.ToString()).GetHashCode();
		}
		#endregion

	}
}
