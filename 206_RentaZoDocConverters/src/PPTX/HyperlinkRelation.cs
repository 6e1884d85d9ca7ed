/*
 * Collects the relation ids and targets of one relationship part. A repeated id is ignored, so the
 * first target wins. Ids are turned into tag ids prefixed with the part path, and the static
 * helpers split a tag id back at its last separator.
 */
using System.Collections.Generic;
using System.IO;

namespace RentaZo.DocConverters.PPTX
{
	public class HyperlinkRelation
	{
		private Dictionary<string, string> relations = new Dictionary<string, string>();
		public string RelationFileRelativePath { get; }
		public Dictionary<string, string> Relations => relations;

		public void AddRelation(string relationId, string relationValue)
		{
			if (!relations.ContainsKey(relationId))
			{
				relations.Add(relationId, relationValue);
			}
		}

		public HyperlinkRelation(string relationFileRelativePath)
		{
			RelationFileRelativePath = relationFileRelativePath;
		}

		private string getComposedRelationIdForTag(string relId)
		{
			// For part "a\b" and relId "rId2" this gives "a\b\rId2", which the static helpers
			// split back into "a\b" and "rId2".
			return RelationFileRelativePath + Path.DirectorySeparatorChar + relId;
		}

		public Dictionary<string, string> GetRelationsForTagCompletion()
        {
			var result = new Dictionary<string, string>();
			foreach (var relation in relations)
            {
				result.Add(getComposedRelationIdForTag(relation.Key), relation.Value);
            }
			return result;
		}

		public static string GetRelFileRelPathFromTagRelId(string tagRelId)
        {
			// If a tag id has no separator, LastIndexOf returns -1 and Substring throws.
			return tagRelId.Substring(0, tagRelId.LastIndexOf(Path.DirectorySeparatorChar));
        }

		public static string GetRelIdFromTagRelId(string tagRelId)
        {
			return tagRelId.Substring(tagRelId.LastIndexOf(Path.DirectorySeparatorChar) + 1);
		}
    }
}
