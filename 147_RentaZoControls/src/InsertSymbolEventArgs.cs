using System;

namespace RentaZo.Controls
{
	/// <summary>
	/// Arguments for the InsertSymbol event of the SymbolInserter
	/// User control.
	/// </summary>
	public class InsertSymbolEventArgs : EventArgs
	{
		/// Field
		private UnicodeChar uChar;

		/// <summary>
		/// Initializes a new instance of the InsertSymbolEventArgs class.
		/// </summary>
		/// <param name="uChar">Symbol to use as an event parameter.</param>
		public InsertSymbolEventArgs(UnicodeChar uChar)
		{
			// The symbol is stored as given and never changed, so every handler of one event sees
			// the same value.
			this.uChar = uChar;
		}


		/// <summary>
		/// Gets the wrapped UnicodeChar.
		/// </summary>
		public UnicodeChar Symbol { get { return this.uChar; } }
	}

	/// <summary>
	/// Carries the symbol that became selected; it is kept apart from InsertSymbolEventArgs so that
	/// handlers can tell selecting from inserting.
	/// </summary>
	public class SelectedSymbolChangedEventArgs : EventArgs
	{
		/// Field
        private UnicodeChar uChar;

		/// <summary>
		/// Initializes a new instance of the SelectedSymbolChangedEventArgs class.
		/// </summary>
		/// <param name="uChar">Symbol to use as an event parameter.</param>
		public SelectedSymbolChangedEventArgs(UnicodeChar uChar)
		{
			this.uChar = uChar;
		}


		/// <summary>
		/// Gets the wrapped UnicodeChar.
		/// </summary>
		public UnicodeChar Symbol { get { return this.uChar; } }
	}
}
