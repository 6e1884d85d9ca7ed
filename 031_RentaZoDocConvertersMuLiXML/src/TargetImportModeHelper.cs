/*
 * Maps each target import mode to the resource key of its display text and returns the localized
 * string; a mode value not listed throws ArgumentOutOfRangeException.
 */
using System;

using RentaZo.Common;
using Res = RentaZo.DocConverters.MuLiXML.Properties.Resources;

namespace RentaZo.DocConverters.MuLiXML
{
	internal class TargetImportModeHelper
	{
		public static string ToLocalizedString(MuLiXMLConfig.TargetImportModes targetImportMode)
		{
			string stringName;

			// Unlike the state mapping in SectionCreator, DoNotImport has a key here; a new mode
			// needs its own case, or it reaches the throwing default.
			switch (targetImportMode)
			{
				case MuLiXMLConfig.TargetImportModes.Edited:
					stringName = "MuLiConverters.TargetTextMode.ImportAsEdited";
					break;
				case MuLiXMLConfig.TargetImportModes.ConfirmedAndLocked:
					stringName = "MuLiConverters.TargetTextMode.ImportAsConfirmedAndLocked";
					break;
				case MuLiXMLConfig.TargetImportModes.DoNotImport:
					stringName = "MuLiConverters.TargetTextMode.DoNotImport";
					break;
				case MuLiXMLConfig.TargetImportModes.ConfirmedByTranslator:
					stringName = "MuLiConverters.TargetTextMode.ImportAsConfirmedByTranslator";
					break;
				case MuLiXMLConfig.TargetImportModes.ConfirmedByReviewer1:
					stringName = "MuLiConverters.TargetTextMode.ImportAsConfirmedByReviewer1";
					break;
				case MuLiXMLConfig.TargetImportModes.ConfirmedByReviewer2:
					stringName = "MuLiConverters.TargetTextMode.ImportAsConfirmedByReviewer2";
					break;
				default:
					throw new ArgumentOutOfRangeException("targetImportMode", targetImportMode, null);
			}

			return RentaZoResourceManager.Instance.GetString(stringName);
		}
	}
}
