namespace RentaZo.TranslationEnvironment.GrammarChecker.Legacy
{
	/// <summary>
	/// Wrapper over a GCInterfaces grammatical error; every property reads straight through to the
	/// wrapped object, so values reflect that object's current state rather than a snapshot.
	/// </summary>
	public class PlainTextGrammaticalError
	{
		/// <summary>
		/// Egy grammatical error, amivel a gcinterfaces tud dolgozni.
		/// </summary>
		RentaZo.GCInterfaces.PlainTextGrammaticalError error;
		public RentaZo.GCInterfaces.PlainTextGrammaticalError OriginalError
		{
			get { return error; }
		}

		/// <summary>
		/// Hol kezdődik a hiba a szövegrészletben.
		/// </summary>
		public int Start
		{
			// Offset in characters within the checked text snippet.
			get { return error.Start; }
		}

		/// <summary>
		/// Milyen hosszan tart a szövegrészlet a hibával. char-okban.
		/// </summary>
		public int Length
		{
			get { return error.Length; }
		}

		/// <summary>
		/// Igaz, ha ezt a grammatical hibát global ignore-ba raktuk. (tehát így a get_grammar_error-tol sose fogunk visszakapni az adott hibát.)
		/// </summary>
		public bool Ignored
		{
			get { return error.Ignored; }
		}

		/// <summary>
		/// A grammar checker javaslatai.
		/// </summary>
		public System.Collections.ObjectModel.ReadOnlyCollection<string> Suggestions
		{
			get { return error.Suggestions; }
		}

		/// <summary>
		/// No null check: a null argument is accepted here and every property getter except
		/// OriginalError then throws NullReferenceException.
		/// </summary>
		public PlainTextGrammaticalError(RentaZo.GCInterfaces.PlainTextGrammaticalError error)
		{
			this.error = error;
		}
	}
}
