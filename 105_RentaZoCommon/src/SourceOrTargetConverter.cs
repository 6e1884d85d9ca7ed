
/*
 * An extension method maps each SourceOrTarget value to the SourceOrTargetOrExamples member of the
 * same name; any other value throws a plain Exception.
 */
namespace RentaZo.Common {
	public static class SourceOrTargetConverter {
		public static SourceOrTargetOrExamples Convert(this SourceOrTarget value) {
			switch (value)
			{
				case SourceOrTarget.Source:
					return SourceOrTargetOrExamples.Source;
				case SourceOrTarget.Target:
					return SourceOrTargetOrExamples.Target;
				default:
					throw new System.Exception("Unknown enum value!");
			}
		}
	}
}
