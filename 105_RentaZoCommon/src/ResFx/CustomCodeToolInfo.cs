using System;

namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// This is basically a help text for well-known tool IDs.
	/// </summary>
	[Serializable]
	public class CustomCodeToolInfo
	{
		public readonly string Id;
		public readonly string Name;
		public readonly string Description;
		public readonly string SampleArguments;

		/// <summary>
		/// Description and SampleArguments are never null after construction, while Id and Name are
		/// stored as given.
		/// </summary>
		public CustomCodeToolInfo(string id, string name, string description, string sampleArguments)
		{
			this.Id = id;
			this.Name = name;
			this.Description = description ?? String.Empty;
			this.SampleArguments = sampleArguments ?? String.Empty;
		}
	}
}
