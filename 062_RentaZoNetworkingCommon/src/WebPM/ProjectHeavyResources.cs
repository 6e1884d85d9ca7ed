using System;

namespace RentaZo.Networking.Common.WebPM
{
	/// <summary>
	/// The translation memories, term bases and LiveDocs corpora of a server project.
	/// </summary>
	[Serializable]
	public class ProjectHeavyResources
	{
		public HeavyResourceInfo[] TranslationMemories;
		public HeavyResourceInfo[] Termbases;
		public HeavyResourceInfo[] LiveDocs;
	}
}
