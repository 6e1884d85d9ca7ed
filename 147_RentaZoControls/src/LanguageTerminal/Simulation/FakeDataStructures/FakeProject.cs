/*
 * Serializable record of a simulated project. The serializer ignores its Activity and Status enum
 * fields and instead reads and writes them through ActivityString and StatusString. When stored
 * text does not parse, those properties fall back to Translation and NotStarted.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using RentaZo.Common.LanguageTerminal.Data;
using IXmlSerializable = System.Xml.Serialization.IXmlSerializable;
namespace RentaZo.Controls.LanguageTerminal.Simulation.FakeDataStructures
{
	public class FakeProject
	{
		[XmlIgnore]
		public FakeActivities Activity;

		public string ClientProjectId;

		public string ClientUUID;

		public DateTime Deadline;

		public List<FakeDocument> Documents;

		public FakeFlatFee FlatFee;

		public string LanguagePairUUID;

		public string Name;

		public string PricingStrategyUUID;

		[XmlIgnore]
		public FakeProjectStates Status;

		public string SubjectUUID;

		public string Uuid;

		[XmlElement("Activity")]
		public string ActivityString
		{
			get
			{
				return Activity.ToString();
			}
			set
			{
				FakeActivities activities;
				// The generic Enum.TryParse is case-sensitive, so text such as "translation" fails
				// and falls back to Translation. Numeric text such as "7" parses to that
				// underlying value even if no member has it.
				if ( Enum.TryParse( value, out activities ) )
				{
					Activity = activities;
				}
				else
				{
					Activity = FakeActivities.Translation;
				}
			}
		}

		[XmlElement("Status")]
		public string StatusString
		{
			get
			{
				return Status.ToString();
			}
			set
			{
				FakeProjectStates projectStates;
				if ( Enum.TryParse( value, out projectStates ) )
				{
					Status = projectStates;
				}
				else
				{
					Status = FakeProjectStates.NotStarted;
				}
			}
		}

		[XmlAnyElement]
		public XmlElement[] __forwardCompatibleElements;
	}
}
