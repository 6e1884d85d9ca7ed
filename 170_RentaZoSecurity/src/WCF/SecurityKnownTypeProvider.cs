/*
 * Supplies a fixed list of nine Permissions types from the security PCR namespaces as known types
 * for serialization.
 */
namespace RentaZo.Security.WCF
{
	public static class SecurityKnownTypeProvider
	{
		private static readonly System.Type[] knownTypes = new System.Type[]
		{
			typeof(RentaZo.Security.TranslationMemoryPCR.Permissions),
			typeof(RentaZo.Security.TermbasePCR.Permissions),
			typeof(RentaZo.Security.ServerProjectPCR.Permissions),
			typeof(RentaZo.Security.ForumPCR.Permissions),
			typeof(RentaZo.Security.LicensePCR.Permissions),
			typeof(RentaZo.Security.ResourcePCR.Permissions),
			typeof(RentaZo.Security.CorpusPCR.Permissions),
			typeof(RentaZo.Security.DiscussionTopicPCR.Permissions),
			typeof(RentaZo.Security.MusePCR.Permissions)
		};

		public static System.Type[] GetAuthorizationManagerKnownTypes()
		{
			// Returns the shared array itself, so changes made by one caller affect every later
			// caller.
			return knownTypes;
		}
	}
}
