namespace RentaZo.QA
{
	/// <summary>
	/// The QA module's version that the symbols tab of the QA options shows (Major.Minor.Build), written from that caller:
	/// the version of this assembly's build.
	/// </summary>
	internal static class QAVersion
	{
		public const string Major = ThisAssembly.Git.SemVer.Major;
		public const string Minor = ThisAssembly.Git.SemVer.Minor;
		public const string Build = ThisAssembly.Git.SemVer.Patch;
	}
}
