using RentaZo.CoreStructures;

namespace RentaZo.QA.Checkers.NumberFormatting.Errors;

/// <summary>
/// What the number error handlers pass as the recorder's category argument. The names follow
/// QADefaultSeverity, but the recorder takes a problem's severity from its registered default;
/// every problem these handlers record is a number problem, so each stands for that category.
/// </summary>
internal static class Error
{
	internal static class Severity
	{
		public const int Error_Fixed = SegmentCheckCategories.QANumbers;
		public const int Warning_Fixed = SegmentCheckCategories.QANumbers;
	}
}
