using System;
using RentaZo.Common.LanguageTerminal.Client;

namespace RentaZo.Common.LanguageTerminal.TestData
{
	/// <summary>
	/// Holds the information about a document, for used within the test data.
	/// </summary>
	public class TestDocument
	{
		#region Public members

		// The character count of the document.
		public long CharacterCount;
        // The unique ID of the document.
        public Guid Id;
		// The name of the document.
		public string Name;
        // The weighted character count.
        public decimal WeightedCharacterCount;
        // The weighted word count.
        public decimal WeightedWordCount;
		// The word count of the document.
		public long WordCount;

		#endregion
	}
}
