/*
 * Holds an LQAModel in a flat, XML-serializable form and returns itself as its own timestamped
 * Data. The constructor copies the model's settings, entries and mappings. GetLQAModel rebuilds a
 * model by re-adding every category, subcategory and severity-penalty pair. Version defaults to
 * "1", and XmlSerializer needs the parameterless constructor.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using RentaZo.Common;
using RentaZo.CoreStructures;
using System;

namespace RentaZo.TranslationEnvironment.LQA
{
	[Serializable]
	public class XMLSerializedLQAModel:IDataWithTimestamp
	{
		public string Name;
		public Guid RevisionID;
		public bool UseSeverityLevels;
		public bool UsePenaltyPoints;
		public bool RequiresReviewerCommenting;
		public List<string> SeverityLevelNames;
		public List<ModelEntry> ModelEntries;
		public PassFailCriteria PassFailCriterion;
		public List<QALQAMappingItem> QALQAMapping;

		public DateTime Timestamp
		{
			get;
			set;
		}

		public object Data
		{
			get
			{
				return this;
			}
		}

		public string Version = "1";

		public XMLSerializedLQAModel()
		{}

		/// <summary>
		/// A null or empty overrideName keeps the model's own name.
		/// </summary>
		public XMLSerializedLQAModel(LQAModel model, string overrideName=null)
		{
			if (string.IsNullOrEmpty(overrideName))
			{
				Name = model.Name;
			}
			else
			{
				Name = overrideName;
			}
			
			UseSeverityLevels = model.UseSeverityLevels;
			UsePenaltyPoints = model.UsePenaltyPoints;
			SeverityLevelNames = model.SeverityLevelNames;
			ModelEntries = model.GetModelEntries();
			RevisionID = model.RevisionID;
			QALQAMapping = model.QAtoLQAMapping;
			PassFailCriterion = model.PassFailCriterion;
			RequiresReviewerCommenting = model.RequiresReviewerCommenting;
		}

		/// <summary>
		/// ModelEntries must not be null, and an entry with no severities adds nothing to the
		/// model. QAtoLQAMapping and PassFailCriterion are assigned after all entries have been
		/// added.
		/// </summary>
		public LQAModel GetLQAModel()
		{
			LQAModel model = new LQAModel(Name,RevisionID, UseSeverityLevels, UsePenaltyPoints, SeverityLevelNames,RequiresReviewerCommenting);

			foreach (ModelEntry entry in ModelEntries)
			{
				foreach (SeverityWithPenalty severityAndPenalty in entry.CatSubcatDescriptor.SeveritiesAndPenalties)
				{
					model.AddModelEnrty(entry.CategoryName, entry.SubcategoryName, entry.CatSubcatDescriptor.ErrorCategoryComment, severityAndPenalty.SeverityIdx,
										severityAndPenalty.PenaltyPoint);
				}
			}

			model.QAtoLQAMapping = QALQAMapping;
			model.PassFailCriterion = PassFailCriterion;
			return model;
		}
	}
}
