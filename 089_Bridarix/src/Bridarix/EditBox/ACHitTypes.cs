/*
 * Hit categories, each with its own value, spaced in steps of 100 from 100 to 800.
 */
namespace Bridarix.EditBox
{
	public enum ACHitTypes
	{
		VeldeViklatable = 100,
		NonTranslatable = 200,
		EmbeddedTB = 300,
		TB = 400,
		Muse = 500,
		LSC = 600,
		TBPlugin = 700,
		Other = 800
	}


}
