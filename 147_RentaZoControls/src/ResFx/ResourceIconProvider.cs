/*
 * Maps a resource type name to its icon, loaded through ImageProvider from the FancyControls image
 * set. Each listed name has its own file except KeyboardShortcuts and KeyboardShortcuts2, which
 * share one. Unknown names and null return null rather than throwing, so callers must handle a
 * missing icon.
 */
using System.Drawing;
using RentaZo.ApplicationFramework.Images;

namespace RentaZo.Controls.ResFx
{
	public static class ResourceIconProvider
	{
		public static Image GetResourceIcon(string resourceTypeName)
		{
			// Matching is exact and case-sensitive, since a C# string switch compares ordinally,
			// so "tm" gets no icon.
			switch (resourceTypeName)
			{
				case "CorpusSettings":
					return ImageProvider.GetImageFromFile("FancyControls", "Cats-corpussettings-active.png");
				case "TM":
					return ImageProvider.GetImageFromFile("FancyControls", "Cats-tm-active.png");
				case "RD":
					return ImageProvider.GetImageFromFile("FancyControls", "Cats-corpus-active.png");
				case "TB":
					return ImageProvider.GetImageFromFile("FancyControls", "Cats-tb-active.png");
				case "Muse":
					return ImageProvider.GetImageFromFile("FancyControls", "Cats-muse-active.png");
				case "VeldeVik":
					return ImageProvider.GetImageFromFile("FancyControls", "Cats-veldevik-active.png");
				case "NonTrans":
					return ImageProvider.GetImageFromFile("FancyControls", "Cats-nontrans-active.png");
				case "AutoCorrect":
					return ImageProvider.GetImageFromFile("FancyControls", "Cats-autocorrect-active.png");
				case "IgnoreLists":
					return ImageProvider.GetImageFromFile("FancyControls", "Cats-ignorelists-active.png");
				case "SegRules":
					return ImageProvider.GetImageFromFile("FancyControls", "Cats-segrules-active.png");
				case "TMSettings":
					return ImageProvider.GetImageFromFile("FancyControls", "Cats-tmsettings-active.png");
				case "FilterConfigs":
					return ImageProvider.GetImageFromFile("FancyControls", "Cats-filterconfigs-active.png");
				case "KeyboardShortcuts":
					return ImageProvider.GetImageFromFile("FancyControls", "Cats-shortcuts-active.png");
				// The second shortcuts type reuses the same image file as the first.
				case "KeyboardShortcuts2":
					return ImageProvider.GetImageFromFile("FancyControls", "Cats-shortcuts-active.png");
				case "PathRules":
					return ImageProvider.GetImageFromFile("FancyControls", "Cats-pathrules-active.png");
				case "QASettings":
					return ImageProvider.GetImageFromFile("FancyControls", "Cats-qa-active.png");
				case "LQA":
					return ImageProvider.GetImageFromFile("FancyControls", "Cats-lqa-active.png");
				case "WebSearch":
					return ImageProvider.GetImageFromFile("FancyControls", "Cats-websearch-active.png");
				case "ProjectTemplate":
					return ImageProvider.GetImageFromFile("FancyControls", "Cats-projecttemplate-active.png");
				case "Stopwords":
					return ImageProvider.GetImageFromFile("FancyControls", "Cats-stopwords-active.png");
				case "FontSubstitution":
					return ImageProvider.GetImageFromFile("FancyControls", "Cats-fontsubstitution-active.png");
				case "MTSettings":
					return ImageProvider.GetImageFromFile("FancyControls", "Cats-mtsettings-active.png");
				// Any type not listed here yields null, not a fallback image.
				default:
					return null;
			}
		}
	}
}
