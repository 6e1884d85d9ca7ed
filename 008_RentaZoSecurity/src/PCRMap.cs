using System.Collections.Generic;

namespace RentaZo.Security
{
	/// <summary>
	/// The static map of all permission categories.
	/// </summary>
    public static class PCRMap
    {
        private static List<IPCR> pcrs = new List<IPCR>();

		/// <summary>
		/// The order of these Add calls defines the resource type numbers, so reordering or
		/// inserting shifts every later type.
		/// </summary>
		static PCRMap()
		{
			pcrs.Add(new TranslationMemoryPCR());
			pcrs.Add(new TermbasePCR());
			pcrs.Add(new ServerProjectPCR());
			pcrs.Add(new ForumPCR());
			pcrs.Add(new LicensePCR());
			pcrs.Add(new ResourcePCR());
			pcrs.Add(new CorpusPCR());
			pcrs.Add(new DiscussionTopicPCR());
			pcrs.Add(new MusePCR());
			pcrs.Add(new ServerToServerConnectionPCR());
		}

		/// <summary>
		/// Gets the PCR instance that corresponds to the given resource type.
		/// </summary>
		/// <param name="resourceType">
		/// The resource type whose PCR instance should be retrieved.
		/// </param>
		/// <returns>
		/// An object that implements IPCR.
		/// </returns>
		public static IPCR GetPCR(int resourceType)
		{
			// The resource type is the list index: 0 is TranslationMemoryPCR and 9 is
			// ServerToServerConnectionPCR. Any value outside 0..9 throws
			// ArgumentOutOfRangeException.
			return pcrs[resourceType];
		}
        
    }
}
