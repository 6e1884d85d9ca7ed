/*
 * Contract for receiving spelling and grammar results from a settable spelling provider.
 */
using RentaZo.Controls.EditBox;
namespace Bridarix.EditBox
{
	public interface IEditSpellingSink
	{
		IEditSpellingProvider SpellingProvider { get; set; }
		void ResultsReady( SpellingResult[] results, GrammarResult grammarResult );
	}
}
