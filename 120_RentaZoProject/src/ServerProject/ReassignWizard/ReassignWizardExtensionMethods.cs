/*
 * Splits a project's language text on both "->" and ",", dropping empty entries. The first token
 * is the source language and the remaining tokens are the targets. For example, "en->de,fr" yields
 * en, then [de, fr], and the set {en, de, fr}.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Controls.Application;
using RentaZo.Networking.Common.ServerProject.ReplaceUser;

namespace RentaZo.Project.ServerProject.ReassignWizard
{
    public static class ReassignWizardExtensionMethods
    {
        public static string GetSourceLanguage(this ProjectOfUser project)
        {
            // An empty language text leaves no tokens, so index 0 throws.
            return project.ProjectLanguage.Split(new string[] { "->", "," }, StringSplitOptions.RemoveEmptyEntries)[0];
        }

        public static List<string> GetTargetLanguages(this ProjectOfUser project)
        {
            return project.ProjectLanguage.Split(new string[] { "->", "," }, StringSplitOptions.RemoveEmptyEntries).Skip(1).ToList();
        }

        public static HashSet<string> GetAllLanguages(this ProjectOfUser project)
        {
            return new HashSet<string>(project.ProjectLanguage.Split(new string[] { "->", "," }, StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
