/*
 * Extension methods that turn a FindMatchType into UI text and an icon path. The three text
 * lookups build a resource key from the enum member's name, so a member named X reads
 * "Project.FindMatchType.X", then the same key with ".Description" or ".Tooltip".
 */
using System;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Controls.FindReplace.Model;

namespace RentaZo.Controls.FindReplace.Helpers
{
    public static class FindReplaceHelper
    {
        public static string GetDisplayedName(this FindMatchType matchType)
        {
            return RentaZoResourceManager.Instance.GetTrickyString(String.Format("Project.FindMatchType.{0}", matchType.ToString()));
        }

        public static string GetDisplayedDescription(this FindMatchType matchType)
        {
            return RentaZoResourceManager.Instance.GetTrickyString(String.Format("Project.FindMatchType.{0}.Description", matchType.ToString()));
        }

        public static string GetDisplayedTooltip(this FindMatchType matchType)
        {
            return RentaZoResourceManager.Instance.GetTrickyString(String.Format("Project.FindMatchType.{0}.Tooltip", matchType.ToString()));
        }
        
        public static string GetIconUri(this FindMatchType matchType)
        {
            // The image file name is also built from the member name, so renaming an enum member
            // needs a matching image file.
            return String.Format("/RentaZo.Controls;Component/Resources/SexyFind-WPF/{0}-MatchType.png", matchType.ToString());
        }
    }
}
