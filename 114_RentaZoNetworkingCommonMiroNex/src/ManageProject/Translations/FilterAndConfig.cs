/*
 * Pairs a filter name with one of its configurations by id and metadata type, plus a flag carried
 * through the constructor.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Enums;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations {

	[DataContract]
	public class FilterAndConfig {

		[DataMember]
		public string FilterName { get; set; }

		[DataMember]
		public Guid ConfigId { get; set; }

		[DataMember]
		public FilterConfigType MetaDataType { get; set; }

		/// <summary>
		/// Because of OptionalField, incoming data may omit this member; it then stays false. As a
		/// readonly field it is set only by the constructor or by the serializer.
		/// </summary>
		[DataMember, OptionalField]
		public readonly bool ImportConfigDeterminedByTemplate;

		public FilterAndConfig(string filterName, Guid filterConfigId, FilterConfigType metaDataType, bool importConfigDeterminedByTemplate) {
			this.FilterName = filterName;
			this.ConfigId = filterConfigId;
			this.MetaDataType = metaDataType;
			this.ImportConfigDeterminedByTemplate = importConfigDeterminedByTemplate;
		}
	}
}
