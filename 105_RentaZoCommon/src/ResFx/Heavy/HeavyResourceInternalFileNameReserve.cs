/*
 * Fixed reserve values are given per heavy resource type, with a lookup; unlisted types get the
 * same value as Default.
 */
namespace RentaZo.Common.ResFx.Heavy
{
	public static class HeavyResourceInternalFileNameReserve
	{
		public const int NgtmTranslationMemory = 24;

		public const int Termbase = 52;

		public const int LiveDocsCorpus = 76;

		public const int Muse = 24;

		public const int Default = 76;

		public static int GetReserve(HeavyResourceTypes resourceType)
		{
			// The arms repeat the constants' values as literals, so a change to a constant must be
			// repeated here.
			return resourceType switch
			{
				HeavyResourceTypes.TM => 24, 
				HeavyResourceTypes.TB => 52, 
				HeavyResourceTypes.Corpus => 76, 
				HeavyResourceTypes.Muse => 24, 
				_ => 76, 
			};
		}
	}
}
