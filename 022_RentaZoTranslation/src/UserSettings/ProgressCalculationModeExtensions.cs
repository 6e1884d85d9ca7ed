/*
 * Maps the user-setting ProgressCalculationMode to the ProgressCalculationUnit used for progress.
 * Words and Segments map by name and Characters maps to Chars; any other value throws
 * NotSupportedException.
 */
using System;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Translation.Progress;

namespace RentaZo.Translation.UserSettings
{
	public static class ProgressCalculationModeExtensions
	{
		public static ProgressCalculationUnit ToProgressCalculationUnit (this ProgressCalculationMode calculationMode)
		{
			switch (calculationMode)
			{
				case ProgressCalculationMode.Words: return ProgressCalculationUnit.Words;
				case ProgressCalculationMode.Segments: return ProgressCalculationUnit.Segments;
				case ProgressCalculationMode.Characters: return ProgressCalculationUnit.Chars;
			}
			throw new NotSupportedException("Not supported calculation mode.");
		}
	}
}
