namespace RentaZo.Termbase.GUI
{
	/// <summary>Whether a project's term base is used for QA in all, some or none of its languages (held by no part; written from its caller, TBResourceControl).</summary>
	public enum ProjectTBsQAUsage
	{
		NotUsedForQA,
		UsedForQAForSomeLanguages,
		UsedForQAForAllLanguages
	}
}
