/*
 * Pairs one translation memory entry with whether it was added or changed; both fields are
 * readonly and fixed at construction.
 */
namespace RentaZo.TranslationMemory
{
	using Common;

	public class TMHistoryItem
	{
		public enum TMHistoryOperation {Add, Change}
		public readonly TMEntry TMEntry;

		public readonly TMHistoryOperation Operation;

		public TMHistoryItem(TMEntry tmEntry, TMHistoryOperation operation)
		{
			this.TMEntry = tmEntry;
			this.Operation = operation;
		}
	}
}
