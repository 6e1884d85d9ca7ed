/*
 * Returns the tag definition for a document, taken either from one definition shared by all
 * documents or from a map keyed by document Guid. Each constructor sets one of the two fields, and
 * a null map marks single mode. GetSingle collapses everything into one definition, merging tags
 * and flags when several documents are held.
 */
namespace RentaZo.Translation
{
	using RentaZo.CoreStructures;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class TagDefinitionContainer
	{
		private readonly TagDefinition singleDocument;
		private readonly Dictionary<Guid, TagDefinition> multipleDocuments;

		public TagDefinitionContainer(TagDefinition tagDefinition)
        {
			this.singleDocument = tagDefinition;
			this.multipleDocuments = null;
        }

		public TagDefinitionContainer(Dictionary<Guid, TagDefinition> tagDefsOfDocuments)
		{
			this.singleDocument = null;
			this.multipleDocuments = tagDefsOfDocuments;
		}

		public TagDefinition this[Guid documentGuid]
        {
            get
            {
				// In single mode any Guid gets the same definition; in keyed mode an unknown Guid
				// yields null.
				if (this.multipleDocuments == null)
                {
					return this.singleDocument;
                }

				TagDefinition result = null;
				this.multipleDocuments.TryGetValue(documentGuid, out result);
				return result;
            }
        }

		public TagDefinition GetSingle()
        {
			if (this.singleDocument != null)
            {
				return this.singleDocument;
            }

			// A single entry is returned uncloned; zero or several entries produce a merged
			// definition.
			if (this.multipleDocuments.Count == 1)
            {
				return this.multipleDocuments.First().Value;
            }

			return unionOfAll();
		}

		private TagDefinition unionOfAll()
        {
			var resultAll = new List<TagDefinitionElement>();
			// Tags sharing a Name collapse into one: if three documents define "b", the first is
			// cloned, then merged with the other two in turn.
			foreach (var tagGroup in multipleDocuments.Values.SelectMany(x => x.TagList).GroupBy(tag => tag.Name))
            {
				var resultTag = tagGroup.First().Clone();
				foreach(var additionalTag in tagGroup.Skip(1))
                {
					resultTag = resultTag.CloneAndMerge(additionalTag);
                }
				resultAll.Add(resultTag);
			}

			// These flags are on if any document has them, but RawHTMLMode needs all; an empty map
			// gives these flags off and RawHTMLMode on.
			var supportsBasicFormatting = multipleDocuments.Values.Any(x => x.SupportsBasicFormatting);
			var supportsSuperSubScript = multipleDocuments.Values.Any(x => x.SupportsSuperSubScript);
			var supportsXmlCommands = multipleDocuments.Values.Any(x => x.SupportsXmlCommands);
			var showITagsInPreview = multipleDocuments.Values.Any(x => x.ShowITagsInPreview);
			var alignHighLightToTheTop = multipleDocuments.Values.Any(x => x.AlignHighLightToTheTop);
			// Name and id each come from the first document, in dictionary order, that sets one,
			// so they may come from different documents.
			var outputEncodingName = multipleDocuments.Values.Select(x => x.OutputEncodingName).FirstOrDefault(x => x != null);
			var outputEncodingId = multipleDocuments.Values.Select(x => x.OutputEncodingId).FirstOrDefault(x => x.HasValue);
			var rawHtmlMode = multipleDocuments.Values.All(x => x.RawHTMLMode);
			var taglistEntities = (Dictionary<int, TagDefinitionEntityInformation>) null;

			return new TagDefinition(resultAll, supportsBasicFormatting, supportsSuperSubScript, supportsXmlCommands,
						showITagsInPreview, alignHighLightToTheTop, outputEncodingName, outputEncodingId,
						rawHtmlMode, false, taglistEntities);
		}
	}
}
