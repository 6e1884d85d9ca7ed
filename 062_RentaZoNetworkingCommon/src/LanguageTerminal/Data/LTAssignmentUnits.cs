/*
 * Assignment units; Character is 0, the default, and Unknown comes last.
 */
namespace RentaZo.Networking.Common.LanguageTerminal.Data
{
	public enum LTAssignmentUnits
	{
		Character,
		Time,
		Word,
		FlatFee,
		Unknown
	}
}
