/*
 * Direction settings for terminology and translation-consistency QA checks, which have identical
 * members, plus a serializable level of tag strictness.
 */
namespace RentaZo.Project.Migration
{
	public enum QATerminologyCheckDirection
	{
		SourceToTarget,
		TargetToSource,
		Bidirectional
	}

	public enum QATranslationConsintencyCheckDirection
	{
		SourceToTarget,
		TargetToSource,
		Bidirectional
	}

	[System.Serializable]
    public enum TMITagStrictness
    {
        Exact, DifferentAttrvals, DifferentNames
    }
}
