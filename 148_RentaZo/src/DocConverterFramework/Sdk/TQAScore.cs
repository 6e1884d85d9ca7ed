/*
 * Reads one assessment score from a Score XML element. The element constructor first chains to the
 * parameterless one for default values, then overwrites each field from the child element whose
 * local name matches it.
 */
using System;
using System.Xml;

namespace RentaZo.DocConverterFramework.Sdk
{
	public class TQAScore
	{
		public readonly Guid CategoryId;
		public readonly int ScoreValue;
		public readonly Guid SeverityId;

		public TQAScore()
		{
			this.CategoryId = new Guid();
			this.ScoreValue = 0;
			this.SeverityId = new Guid();
		}

		public TQAScore(XmlElement scoreEl) : this()
		{
			if (scoreEl.LocalName != "Score")
			{
				throw new Exception("Wrong element, cannot read assessment score!");
			}
			// Children with other names are ignored, and a repeated name keeps its last value.
			foreach (XmlElement element in scoreEl.ChildNodes)
			{
				switch (element.LocalName)
				{
				case "CategoryId":
					this.CategoryId = new Guid(element.InnerText);
					break;
				case "ScoreValue":
					this.ScoreValue = int.Parse(element.InnerText);
					break;
				case "SeverityId":
					this.SeverityId = new Guid(element.InnerText);
					break;
				}
			}
		}
	}
}
