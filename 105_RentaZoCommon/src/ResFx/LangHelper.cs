namespace RentaZo.Common.ResFx
{
	using System;

	/// <summary>
	/// Arbitrary utility functions that other resource types use.
	/// </summary>
    public static class LangHelper
	{
		/// <summary>Executes one of three delegates, based on which language codes are given.</summary>
		/// <remarks>Only one of the operations will be executed. If both codes are given,
		/// <paramref name="twoLangsDelegate"/> executes. If only <paramref name="lang1Code"/> is given,
		/// <paramref name="oneLangDelegate"/> executes. If neither is given, <paramref name="noLangDelegate"/>
		/// executes. If only <paramref name="lang2Code"/> is given, an exception is thrown.</remarks>
		/// <param name="lang1Code">Language 1 code.</param>
		/// <param name="lang2Code">Language 2 code.</param>
		/// <param name="noLangDelegate">Delegate to execute if neither code is given.</param>
		/// <param name="oneLangDelegate">Delegate to execute if only the first code is given.</param>
		/// <param name="twoLangsDelegate">Delegate to execute if both codes are given.</param>
		public static void ExecOps(string lang1Code, string lang2Code, F noLangDelegate, F oneLangDelegate, F twoLangsDelegate)
		{
            // A code counts as given when it is not null; an empty string still counts as given.
            if (lang1Code != null && lang2Code != null)
			{
				twoLangsDelegate();
			}
			else if (lang1Code != null)
			{
				oneLangDelegate();
			}
			else if (lang2Code != null)
			{
				throw new ArgumentException("if lang1Code is null, lang2Code can not be null.");
			}
			else
			{
				noLangDelegate();
			}
		}

		/// <summary>
		/// Declares a delegate that is not passed any parameter.
		/// </summary>
		public delegate void F();
	}
}
