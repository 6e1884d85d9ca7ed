using System;
using System.Xml.Serialization;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	[Serializable]
	public class TemplateTMResourceInfo : TemplateHeavyResourceInfo
	{
		private string sourceLanguage;
		private string targetLanguage;
		private string assignmentLanguage;

		/// <summary>
		/// Source language name (human-visible) of the TMs added to the project.
		/// </summary>
		public string SourceLanguage
		{
			get { return sourceLanguage; }
			set { sourceLanguage = value; }
		}

		/// <summary>
		/// Target language name (human-visible) of the TMs added to the project.
		/// </summary>
		public string TargetLanguage
		{
			get { return targetLanguage; }
			set { targetLanguage = value; }
		}


		/// <summary>
		/// Assignment language name (human-visible) of the TMs added to the project.
		/// </summary>
		public string AssignmentLanguage
		{
			get { return assignmentLanguage; }
			set { assignmentLanguage = value; }
		}

		public override TemplateHeavyResourceInfo Clone()
		{
			TemplateTMResourceInfo clone = new TemplateTMResourceInfo();
			clone.url = this.url;
			clone.resourceId = this.resourceId;
			clone.resourceName = this.resourceName;
			clone.sourceLanguage = this.sourceLanguage;
			clone.targetLanguage = this.targetLanguage;
			clone.assignmentLanguage = this.assignmentLanguage;
			return clone;
		}

		/// <summary>
		/// The cast assumes the other item is a translation memory resource, otherwise it throws
		/// NullReferenceException. The source and target languages are not compared.
		/// </summary>
		public override bool IsTheSame(TemplateHeavyResourceInfo originalData)
		{
			return base.IsTheSame(originalData) && ((originalData as TemplateTMResourceInfo).AssignmentLanguage == assignmentLanguage);
		}

    }
}
