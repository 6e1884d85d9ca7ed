using System;
using System.Text;
using System.Collections;
using Bridarix.Utils;

using System.Collections.Generic;

namespace RentaZo.Addins.Common.DataStructures
{
	/// <summary>
	/// A string whose characters carry formatting and marker information.
	/// </summary>
	internal class FormattedString : IEnumerable<FormattedChar>
	{
        /// <summary>
        /// Represents an empty instance of <see cref="FormattedString"/>.
        /// </summary>
        internal static readonly FormattedString Empty = new FormattedString("", new byte[0]);

		/// <summary>
		/// The text without character formatting. This member should not be modified.
		/// </summary>
		public readonly string StoredText;

		/// <summary>
		/// Never exposed, so the equality check can compare the arrays by pointer without copying
		/// them.
		/// </summary>
		private byte[] stateBytes; // kept private for now.

		#region Constructors

		/// <summary>
		/// Creates a new <see cref="RentaZo.Addins.Common.DataStructures.FormattedString"/> instance from the specified string and state-information coding structural tags.
		/// </summary>
		/// <param name="text">Unformatted content</param>
		/// <param name="statebytes">State data</param>
		internal FormattedString(string text, byte[] statebytes)
		{
			// Keeps the invariant of one state byte per character, which the indexer and the
			// equality check rely on.
			if (text.Length != statebytes.Length)
			{
				throw new ArgumentException("The length of the text and that of the formatting descriptor array must be the same.");
			}

			this.StoredText = text;
			this.stateBytes = statebytes;
		}

		/// <summary>
		/// Instantiates a new string with where all state bytes are the same.
		/// </summary>
		/// <param name="text">Text without formatting.</param>
		/// <param name="statebyte">The state byte to be used for all characters in the string.</param>
		internal FormattedString(string text, byte statebyte)
		{
			// Every character gets the same state byte, so a zero-length text gives an empty
			// array.
			this.StoredText = text;
			this.stateBytes = new byte[text.Length];
			for (int i = 0; i < text.Length; i++)
			{
				this.stateBytes[i] = statebyte;
			}
		}

		#endregion

		#region Length
		/// <summary>
		/// Calculates the number of formatted characters in the string.
		/// </summary>
		/// <value>Returns the number of formatted characters in the string</value>
		public int Length
		{
			get { return StoredText.Length; }
		}
		#endregion

		#region Overrides of Object
		/// <summary>
		/// Returns the plain text.
		/// </summary>
		/// <returns>Returns the plain text.</returns>
		public override string ToString()
		{
			return StoredText;
		}

		/// <summary>
		/// Returns a hash value of the <see cref="RentaZo.Addins.Common.DataStructures.FormattedString"/>.
		/// </summary>
		/// <returns>Hashed value of the content.</returns>
		public override int GetHashCode()
		{
			// Mixes each state byte into the text hash; the int arithmetic is allowed to wrap
			// around.
			int hash = StringHasher.GetHash(StoredText);

			foreach (byte b in stateBytes)
			{
				hash = (hash * 31) + b;
			}

			return hash;
		}


        /// <summary>
        /// Static method to check whether two instances of the object 
        /// are the equal or not by text and format.
        /// </summary>
        /// <param name="s1">first object</param>
        /// <param name="s2">second object</param>
        /// <returns>Bool indicating evaluation result</returns>
		public static unsafe bool Equals(FormattedString s1, FormattedString s2)
		{
			// The repeated null checks give the same results; both null means equal, one null
			// means unequal.
			if ((object)s1 == null && (object)s2 == null)
			{
				return true;
			}
			else
			{
				if (((object)s1 == null && (object)s2 != null) || ((object)s1 != null && (object)s2 == null))
					return false;

				if (object.ReferenceEquals(s1, null) || object.ReferenceEquals(s2, null))
				{
					if (object.ReferenceEquals(s1, null) && object.ReferenceEquals(s2, null))
						return true;
					else
						return false;
				}
				else
				{
					if (!s1.StoredText.Equals(s2.StoredText))
						return false;
					else
					{
						// Both arrays are the same length here because equal texts mean equal
						// state-array lengths, which the constructor enforces.
						fixed (byte* ptr1 = s1.stateBytes, ptr2 = s2.stateBytes)
						{
							byte* p1 = ptr1, p2 = ptr2;
							for (int i = 0; i != s1.stateBytes.Length; i++)
							{
								if (*p1 != *p2)
									return false;
								p1++; p2++;
							}
						}

						return true;
					}
				}
			}
		}

		/// <summary>
		/// Concatenates two <see cref="RentaZo.Addins.Common.DataStructures.FormattedString"/> into a new one.
		/// </summary>
		/// <param name="s1">s1 object, a string to be concatenated with the current one.</param>
		/// <param name="s2">s2 object, a string to be concatenated with the current one.</param>
		/// <returns>Concatenated <see cref="RentaZo.Addins.Common.DataStructures.FormattedString"/></returns>
		public static FormattedString operator +(FormattedString s1, FormattedString s2)
		{
			// Assumes neither operand is null; the state bytes are laid out s1 then s2.
			byte[] states = new byte[s1.Length + s2.Length];
			int i = 0;
			for (; i < s1.Length; i++)
			{
				states[i] = s1.stateBytes[i];
			}
			for (int j = 0; j < s2.Length; j++)
			{
				states[i] = s2.stateBytes[j];
				i++;
			}

			return new FormattedString(s1.StoredText + s2.StoredText, states);
		}

        /// <summary>
        /// Determines whether two instances of <see cref="RentaZo.Addins.Common.DataStructures.FormattedString"/> are equal.
        /// </summary>
        /// <param name="s1">Instance of a <see cref="RentaZo.Addins.Common.DataStructures.FormattedString"/> to compare.</param>
        /// <param name="s2">Instance of a <see cref="RentaZo.Addins.Common.DataStructures.FormattedString"/> to compare against.</param>
        /// <returns>Returns true if <paramref name="s1"/> is equal to <paramref name="s2"/> else false.</returns>
        public static bool operator ==(FormattedString s1, FormattedString s2)
		{
			return FormattedString.Equals(s1, s2);
		}

		/// <summary>
		/// Determines whether two instances of <see cref="RentaZo.Addins.Common.DataStructures.FormattedString"/> are not equal.
		/// </summary>
		/// <param name="s1">Instance of a <see cref="RentaZo.Addins.Common.DataStructures.FormattedString"/> to compare.</param>
		/// <param name="s2">Instance of a <see cref="RentaZo.Addins.Common.DataStructures.FormattedString"/> to compare against.</param>
		/// <returns>Returns true if <paramref name="s1"/> is not equal to <paramref name="s2"/> else false.</returns>
		public static bool operator !=(FormattedString s1, FormattedString s2)
		{
			return !FormattedString.Equals(s1, s2);
		}

        /// <summary>
        /// Determines whether a specified object is equal to the current instance of <see cref="RentaZo.Addins.Common.DataStructures.FormattedString"/>.
        /// </summary>
        /// <param name="obj">Object to compare</param>
        /// <returns>Returns true if <paramref name="obj"/> is equal to the instance else false.</returns>
        public override bool Equals(object obj)
		{
			FormattedString test = obj as FormattedString;
			if (test == null)
				return false;
			else
				return FormattedString.Equals(this, test);
		}
		#endregion

        #region Other Overrides
        /// <summary>
        /// Returns the <see cref="RentaZo.Addins.Common.DataStructures.FormattedChar"/> at a specified position.
        /// </summary>
        /// <param name="pos">An integer position for the structure</param>
		public FormattedChar this[int pos]
        {
            get
            {
                // A new FormattedChar is built on each access; none are stored.
                return new FormattedChar(StoredText[pos], this.stateBytes[pos]);
            }
        }
        /// <summary>
        /// Builds plain text of string after removing tags and returns it.
        /// </summary>
        /// <returns>Returns plain text of string.</returns>
        internal string BuildPlainText()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < this.stateBytes.Length; i++)
            {
                // Bit 32 marks a tag character; those are left out of the plain text.
                if ((this.stateBytes[i] & 32) == 0) sb.Append(this.StoredText[i]);
            }

            return sb.ToString();
        }
        #endregion

        #region IEnumerable<FormattedChar> Members
        public IEnumerator<FormattedChar> GetEnumerator()
        {
            for (int i = 0; i < this.StoredText.Length; i++)
            {
                yield return 
                    this[i];
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
