using System;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// What a new termbase is made from: its info, its metadata definitions and its first custom
	/// metadata values.
	/// </summary>
	[Serializable]
	public class TBCreateInfo : TBInfo
	{
		public TBMetaDefinitionData MetaDefinition;
		public TBMetaData InitialMetaValues;

		public TBCreateInfo(TBGlobalInfo info, TBMetaDefinitionData metaDefinition, TBMetaData initialMetaValues) : base(info)
		{
			MetaDefinition = metaDefinition;
			InitialMetaValues = initialMetaValues;
		}
	}
}
