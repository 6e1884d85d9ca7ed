/*
 * Carries the tag name, row number and row text involved in a failure, so code inside the assembly
 * can read them after catching it.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.DocConverters.IDML
{
	[Serializable]
	class TagRelatedException : Exception
	{
		internal string InvolvedTagName { get; private set; }

		internal int InvolvedRowNumber { get; private set; }

		internal string InvolvedRowText { get; private set; }

		/// <summary>
		/// Sets all three details once, because the setters are private, and leaves the base
		/// exception message at its default.
		/// </summary>
		public TagRelatedException(string tagName, int rowNumber, string rowText)
		{
			InvolvedTagName = tagName;
			InvolvedRowNumber = rowNumber;
			InvolvedRowText = rowText;
		}

		public TagRelatedException(SerializationInfo info, StreamingContext context)
		:
		base(info, context)
		{
			// Intentionally empty - nothing special to be done here.
		}
	}
}
